// Stand-in of the Android host (Mono.Android): Android.Media (no sound is played; a started player completes at once).
using Android.Content;
using Android.Host;

namespace Android.Media;

public class AudioManager : Java.Lang.Object
{
    public RingerMode RingerMode => RingerMode.Normal;
}

public enum RingerMode
{
    Silent = 0,
    Vibrate = 1,
    Normal = 2,
}

public class MediaPlayer : Java.Lang.Object
{
    public event EventHandler Completion;

    public static MediaPlayer Create(Context context, int resid) => new();

    public void Start() => Device.Post(() => Completion?.Invoke(this, EventArgs.Empty));

    public void Release() { }
}

public class RingtoneManager : Java.Lang.Object
{
    public static Net.Uri GetDefaultUri(RingtoneType type) => Net.Uri.Parse("content://settings/system/notification_sound");
}

public enum RingtoneType
{
    Ringtone = 1,
    Notification = 2,
}
