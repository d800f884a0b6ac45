// Stand-in of the Android host (Mono.Android): Service and IntentService, started by the stand-in device on its loop.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App;

public abstract class Service : ContextWrapper
{
    protected Service() { }
    protected Service(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    internal bool Stopped { get; private set; }

    public abstract IBinder OnBind(Intent intent);

    public virtual StartCommandResult OnStartCommand(Intent intent, [GeneratedEnum] StartCommandFlags flags, int startId) => StartCommandResult.Sticky;

    public void StopSelf() => Stopped = true;

    internal void PerformCreate() => AttachBaseContext(Application.Context);
    internal void PerformStartCommand(Intent intent, int startId) => OnStartCommand(intent, 0, startId);
}

public abstract class IntentService : Service
{
    protected IntentService(string name) { }

    protected abstract void OnHandleIntent(Intent intent);

    public override IBinder OnBind(Intent intent) => null;

    public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
    {
        // The intent is handled at once on the caller's thread in this stub, unlike Android's
        // IntentService, which queues it to a worker thread.
        OnHandleIntent(intent);
        StopSelf();
        return StartCommandResult.NotSticky;
    }
}

[Flags]
public enum StartCommandFlags
{
    Redelivery = 1,
    Retry = 2,
}

public enum StartCommandResult
{
    NotSticky = 2,
    Sticky = 1,
    RedeliverIntent = 3,
}
