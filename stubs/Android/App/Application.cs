// Stand-in of the Android host (Mono.Android): Application; the instance the phone creates is the app's context.
using Android.Content;
using Android.Host;
using Android.Runtime;

namespace Android.App;

public class Application : ContextWrapper
{
    public Application() { Attach(); }
    protected Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Attach(); }

    // the UI thread is the one that drains the loop (Device.Drain), not whichever thread first touched the context
    void Attach() => Device.Application = this;

    public static Context Context => Device.Application ?? new Application();

    public override Context ApplicationContext => this;

    public virtual void OnCreate() { }
}
