// Stand-in of the Android host (Mono.Android): Activity with the lifecycle the stand-in device runs
// (StartActivity/Finish/results in Android.Host.Device); the content view lives in its Window.
using Android.Content;
using Android.Content.PM;
using Android.Host;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App;

public class Activity : ContextWrapper
{
    Window _window;

    public Activity() { }
    protected Activity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public Intent Intent { get; set; }
    public bool IsFinishing { get; private set; }
    public bool IsDestroyed { get; private set; }
    public Window Window => _window ??= new Window(this);
    public LayoutInflater LayoutInflater => LayoutInflater.From(this);
    public View CurrentFocus => Window.DecorView.FindViewTraversal(v => v.HasFocus && v is not ViewGroup);

    internal bool IsStarted { get; private set; }
    internal bool IsResumed { get; private set; }
    internal Activity Caller { get; private set; }
    internal int RequestCode { get; private set; } = -1;
    internal Result ResultCode { get; private set; } = Result.Canceled;
    internal Intent ResultData { get; private set; }

    public T FindViewById<T>(int id) where T : View => Window.FindViewById(id) as T;
    public View FindViewById(int id) => Window.FindViewById(id);

    public void SetContentView(int layoutResID) => Window.SetContentView(layoutResID);
    public void SetContentView(View view) => Window.SetContentView(view);

    public void RunOnUiThread(Action action) => Device.RunOnUiThread(action);
    public void RunOnUiThread(Java.Lang.IRunnable action) => Device.RunOnUiThread(action.Run);

    public void StartActivityForResult(Intent intent, int requestCode) => Device.StartActivity(this, intent, requestCode);
    public void StartActivityForResult(Type activityType, int requestCode) => StartActivityForResult(new Intent(this, activityType), requestCode);

    public void SetResult(Result resultCode) => SetResult(resultCode, null);

    public void SetResult(Result resultCode, Intent data)
    {
        ResultCode = resultCode;
        ResultData = data;
    }

    public void Finish()
    {
        if (IsFinishing) return;
        IsFinishing = true;
        Device.Finish(this);
    }

    /// <summary>
    /// The transition animations are ignored in this stub, unlike Android, which plays them when
    /// the activity switches.
    /// </summary>
    public void OverridePendingTransition(int enterAnim, int exitAnim) { }

    // The stand-in grants what is asked: the answer comes back through the loop as on a phone.
    public void RequestPermissions(string[] permissions, int requestCode) =>
        Device.Post(() => OnRequestPermissionsResult(requestCode, permissions, permissions.Select(_ => Permission.Granted).ToArray()));

    /// <summary>
    /// This stub always answers false, unlike Android, which answers true once the user has denied
    /// the permission.
    /// </summary>
    public bool ShouldShowRequestPermissionRationale(string permission) => false;

    public virtual void SetExitSharedElementCallback(SharedElementCallback callback) { }

    public virtual void OnBackPressed() => Finish();
    public virtual bool OnKeyDown(Keycode keyCode, KeyEvent e) => false;
    public virtual bool OnKeyUp(Keycode keyCode, KeyEvent e) => false;
    public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
    public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults) { }

    protected virtual void OnCreate(Bundle savedInstanceState) { }
    protected virtual void OnStart() { }
    protected virtual void OnResume() { }
    protected virtual void OnPause() { }
    protected virtual void OnStop() { }
    protected virtual void OnDestroy() { }
    protected virtual void OnSaveInstanceState(Bundle outState) { }
    protected virtual void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data) { }

    internal void Attach(Activity caller, Intent intent, int requestCode)
    {
        AttachBaseContext(Application.Context);
        Caller = caller;
        Intent = intent;
        RequestCode = requestCode;
    }

    /// <summary>
    /// OnCreate always receives a null Bundle in this stub, unlike Android, which passes the saved
    /// state when it recreates an activity.
    /// </summary>
    internal void PerformCreate() => OnCreate(null);
    internal void PerformStart() { IsStarted = true; OnStart(); }
    internal void PerformResume() { IsResumed = true; OnResume(); }
    internal void PerformPause() { IsResumed = false; OnPause(); }
    internal void PerformStop() { IsStarted = false; OnStop(); }
    internal void PerformDestroy() { IsFinishing = true; IsDestroyed = true; OnDestroy(); }
    internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);
}

public abstract class SharedElementCallback : Java.Lang.Object
{
}

public enum Result
{
    Canceled = 0,
    Ok = -1,
}
