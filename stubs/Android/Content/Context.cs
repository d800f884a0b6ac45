// Stand-in of the Android host (Mono.Android): Context and ContextWrapper, answered by the stand-in device (Android.Host.Device).
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;

namespace Android.Content;

public abstract class Context : Java.Lang.Object
{
    public const string AlarmService = "alarm";
    public const string AudioService = "audio";
    public const string ClipboardService = "clipboard";
    public const string LayoutInflaterService = "layout_inflater";
    public const string NotificationService = "notification";
    public const string VibratorService = "vibrator";

    static readonly Dictionary<string, Java.Lang.Object> _services = new();

    protected Context() { }
    protected Context(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public virtual Context ApplicationContext => Application.Context;
    public AssetManager Assets => AssetManager.Instance;
    public PackageManager PackageManager => PackageManager.Instance;
    public string PackageName => Device.PackageName;
    public virtual Resources Resources => Resources.Instance;
    public Resources.Theme Theme => Resources.Theme.Instance;
    public ContentResolver ContentResolver => ContentResolver.Instance;
    public Java.IO.File FilesDir => new(Device.FilesDir);

    public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode)
    {
        lock (Device.Preferences)
        {
            if (!Device.Preferences.TryGetValue(name, out var prefs))
                Device.Preferences[name] = prefs = new SharedPreferences(Path.Combine(Device.DataDir, "shared_prefs", name + ".xml"));
            return prefs;
        }
    }

    public Java.Lang.Object GetSystemService(string name)
    {
        if (name == LayoutInflaterService) return Views.LayoutInflater.From(this);
        lock (_services)
        {
            if (!_services.TryGetValue(name, out var service))
            {
                service = name switch
                {
                    AlarmService => new AlarmManager(),
                    NotificationService => new NotificationManager(),
                    AudioService => new Media.AudioManager(),
                    ClipboardService => new ClipboardManager(),
                    VibratorService => new OS.Vibrator(),
                    "connectivity" => new Net.ConnectivityManager(),
                    _ => null,
                };
                if (service != null) _services[name] = service;
            }
            return service;
        }
    }

    /// <summary>
    /// Every permission is reported as granted in this stub; Android returns Denied for a dangerous
    /// permission the user has not granted.
    /// </summary>
    public Permission CheckSelfPermission(string permission) => Permission.Granted;

    public void SendBroadcast(Intent intent) => Device.Post(() => Device.SendBroadcast(intent));

    public virtual void StartActivity(Intent intent) => Device.StartActivity(this, intent, -1);

    public void StartActivity(Type type) => StartActivity(new Intent(this, type));

    public ComponentName StartService(Intent service) => Device.StartService(this, service);
}

public class ContextWrapper : Context
{
    Context _base;

    public ContextWrapper(Context @base) { _base = @base; }
    protected ContextWrapper() { }
    protected ContextWrapper(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public Context BaseContext => _base ?? Application.Context;

    internal void AttachBaseContext(Context @base) => _base = @base;
}

public enum FileCreationMode
{
    Private = 0,
}

[Flags]
public enum ActivityFlags
{
    GrantReadUriPermission = 1,
    ClearTop = 67108864,
    NewTask = 268435456,
    SingleTop = 536870912,
}

public interface IDialogInterface
{
    void Dismiss();
}

public abstract class BroadcastReceiver : Java.Lang.Object
{
    protected BroadcastReceiver() { }
    protected BroadcastReceiver(IntPtr javaReference, Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public abstract void OnReceive(Context context, Intent intent);
}

public class ComponentName : Java.Lang.Object
{
    /// <summary>
    /// The package context is ignored in this stub; Android's ComponentName also records the
    /// package name.
    /// </summary>
    public ComponentName(Context pkg, string cls) { ClassName = cls; }

    public string ClassName { get; }
}

public class ClipData : Java.Lang.Object
{
    ClipData() { }

    /// <summary>
    /// The label and text are dropped in this stub, so the clip carries no text; Android's ClipData
    /// keeps the text as its first item and the label in its description.
    /// </summary>
    public static ClipData NewPlainText(string label, string text) => new();
}

public class ClipboardManager : Java.Lang.Object
{
    public ClipData PrimaryClip { get; set; }
}

public enum DialogButtonType
{
    Positive = -1,
    Negative = -2,
    Neutral = -3,
}

// Thrown where no activity answers an intent; the stand-in phone takes every implicit intent (Device.ExternalIntents).
public class ActivityNotFoundException : Java.Lang.Exception
{
}
