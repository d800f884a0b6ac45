// Stand-in of the Android host (Mono.Android): notifications, pending intents and alarms, recorded on the stand-in device;
// the phone lists the notifications and fires due alarms (Android.Host.Device.FireAlarms).
using Android.Content;
using Android.Host;
using Android.OS;

namespace Android.App;

public sealed class Notification : Java.Lang.Object, IParcelable
{
    public string ContentTitle { get; internal set; }
    public string ContentText { get; internal set; }
    public PendingIntent ContentIntent { get; internal set; }

    int IParcelable.DescribeContents() => 0;
    void IParcelable.WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);

    public override string ToString() => $"{ContentTitle}: {ContentText}";
}

public class NotificationManager : Java.Lang.Object
{
    public void Notify(int id, Notification notification)
    {
        lock (Device.Notifications) Device.Notifications[id] = notification;
    }

    /// <summary>
    /// Channels are not recorded in this stub, unlike Android 8 and later, which registers the
    /// channel with the system.
    /// </summary>
    public void CreateNotificationChannel(NotificationChannel channel) { }

    public void CancelAll()
    {
        lock (Device.Notifications) Device.Notifications.Clear();
    }
}

public class NotificationChannel : Java.Lang.Object
{
    public NotificationChannel(string id, string name, NotificationImportance importance) { }
}

public enum NotificationImportance
{
    Default = 3,
}

public sealed class PendingIntent : Java.Lang.Object, IParcelable
{
    enum Kind { Activity, Broadcast, Service }

    readonly Kind _kind;
    readonly Context _context;
    readonly int _requestCode;

    PendingIntent(Kind kind, Context context, int requestCode, Intent intent)
    {
        _kind = kind;
        _context = context;
        _requestCode = requestCode;
        Intent = new Intent(intent);
    }

    internal Intent Intent { get; }

    /// <summary>
    /// The flags are ignored and each call copies the intent afresh in this stub, unlike Android,
    /// where UpdateCurrent updates the extras of an existing matching pending intent and Immutable
    /// or Mutable decide whether they can be filled in later.
    /// </summary>
    public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(Kind.Activity, context, requestCode, intent);
    public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new(Kind.Broadcast, context, requestCode, intent);

    // Android treats two pending intents of the same kind, request code and target (extras aside) as one.
    internal bool SameAs(PendingIntent o) => o != null && o._kind == _kind && o._requestCode == _requestCode && o.Intent.FilterEquals(Intent);

    // Delivers the intent as its kind says (the user tapping a notification, an alarm going off).
    public void Send()
    {
        var intent = new Intent(Intent);
        switch (_kind)
        {
            case Kind.Activity: Device.StartActivity(Application.Context, intent, -1); break;
            case Kind.Broadcast: Device.Post(() => Device.SendBroadcast(intent)); break;
            default: Device.StartService(_context, intent); break;
        }
    }

    int IParcelable.DescribeContents() => 0;
    void IParcelable.WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
}

[Flags]
public enum PendingIntentFlags
{
    Mutable = 33554432,
    Immutable = 67108864,
    UpdateCurrent = 134217728,
}

public class AlarmManager : Java.Lang.Object
{
    public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
    {
        lock (Device.Alarms)
        {
            Device.Alarms.RemoveAll(a => a.Operation.SameAs(operation));
            Device.Alarms.Add(new Alarm(type, triggerAtMillis, operation));
        }
    }

    public void Cancel(PendingIntent operation)
    {
        lock (Device.Alarms) Device.Alarms.RemoveAll(a => a.Operation.SameAs(operation));
    }
}

public enum AlarmType
{
    RtcWakeup = 0,
    Rtc = 1,
}
