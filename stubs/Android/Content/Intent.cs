// Stand-in of the Android host (Mono.Android): Intent, naming a component (a class of the app) or an action, with its extras.
using Android.OS;

namespace Android.Content;

public class Intent : Java.Lang.Object, IParcelable, Java.Lang.ICloneable
{
    public const string ActionSend = "android.intent.action.SEND";
    public const string ActionView = "android.intent.action.VIEW";
    public const string ExtraEmail = "android.intent.extra.EMAIL";
    public const string ExtraStream = "android.intent.extra.STREAM";
    public const string ExtraSubject = "android.intent.extra.SUBJECT";
    public const string ExtraText = "android.intent.extra.TEXT";

    Bundle _extras;

    public Intent() { }
    /// <summary>
    /// The context is ignored in this stub; Android builds the component from the context's package
    /// as well as the class.
    /// </summary>
    public Intent(Context packageContext, Type type) { ComponentType = type; }
    public Intent(string action) { Action = action; }
    public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }

    internal Intent(Intent o)
    {
        Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; ComponentType = o.ComponentType;
        if (o._extras != null) _extras = new Bundle(o._extras);
    }

    // The class of the app the intent names (activity, service or receiver); null for an implicit intent.
    public Type ComponentType { get; set; }
    public string Action { get; private set; }
    public Net.Uri Data { get; private set; }
    public string Type { get; private set; }
    public ActivityFlags Flags { get; private set; }
    public Bundle Extras => _extras == null ? null : new Bundle(_extras);

    Bundle Store => _extras ??= new Bundle();

    public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
    public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    public Intent SetAction(string action) { Action = action; return this; }
    /// <summary>
    /// SetData and SetType leave each other alone in this stub; on Android, setData clears any type
    /// set before and setType clears the data, so setDataAndType is needed to keep both.
    /// </summary>
    public Intent SetData(Net.Uri data) { Data = data; return this; }
    public Intent SetType(string type) { Type = type; return this; }

    public static Intent CreateChooser(Intent target, string title)
    {
        var chooser = new Intent("android.intent.action.CHOOSER");
        chooser.Store.PutObject("android.intent.extra.INTENT", target);
        chooser.Store.PutString("android.intent.extra.TITLE", title);
        return chooser;
    }

    public bool GetBooleanExtra(string name, bool defaultValue) => _extras == null ? defaultValue : _extras.Read(name, defaultValue);
    public int GetIntExtra(string name, int defaultValue) => _extras == null ? defaultValue : _extras.Read(name, defaultValue);
    public long GetLongExtra(string name, long defaultValue) => _extras == null ? defaultValue : _extras.Read(name, defaultValue);
    public double GetDoubleExtra(string name, double defaultValue) => _extras == null ? defaultValue : _extras.Read(name, defaultValue);
    public int[] GetIntArrayExtra(string name) => _extras?.GetIntArray(name);
    public long[] GetLongArrayExtra(string name) => _extras?.Values.GetValueOrDefault(name) as long[];
    public IParcelable[] GetParcelableArrayExtra(string name) => _extras?.Values.GetValueOrDefault(name) as IParcelable[];
    public string[] GetStringArrayExtra(string name) => _extras?.GetStringArray(name);
    public string GetStringExtra(string name) => _extras?.GetString(name);

    public Intent PutExtra(string name, Bundle value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, IParcelable value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, IParcelable[] value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, Java.IO.ISerializable value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, bool value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, double value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, float value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, int value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, int[] value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, long value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, long[] value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, string value) { Store.PutObject(name, value); return this; }
    public Intent PutExtra(string name, string[] value) { Store.PutObject(name, value); return this; }

    public Intent PutExtras(Bundle extras) { Store.PutAll(extras); return this; }
    public Intent PutExtras(Intent src) { if (src._extras != null) Store.PutAll(src._extras); return this; }

    // Same target as far as PendingIntent and AlarmManager are concerned (Android's filterEquals: extras don't count).
    internal bool FilterEquals(Intent o) =>
        o != null && o.ComponentType == ComponentType && o.Action == Action && o.Type == Type && Equals(o.Data?.ToString(), Data?.ToString());

    int IParcelable.DescribeContents() => 0;
    void IParcelable.WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);

    public override string ToString() => $"Intent {{ {(Action != null ? "act=" + Action + " " : "")}{(Data != null ? "dat=" + Data + " " : "")}{(ComponentType != null ? "cmp=" + ComponentType.Name + " " : "")}{_extras}}}";
}
