// Stand-in of the Android host (Mono.Android): Bundle, a map keeping the values put in it.
using System.Globalization;
using Android.Runtime;

namespace Android.OS;

public sealed class Bundle : Java.Lang.Object, IParcelable, Java.Lang.ICloneable
{
    public Bundle() { }

    internal Bundle(Bundle other) { PutAll(other); }

    internal readonly Dictionary<string, object> Values = new();

    public Java.Lang.Object Get(string key) => Wrap(Values.GetValueOrDefault(key));

    public bool GetBoolean(string key) => Read(key, false);
    public int GetInt(string key) => Read(key, 0);
    public int GetInt(string key, int defaultValue) => Read(key, defaultValue);
    public int[] GetIntArray(string key) => Values.GetValueOrDefault(key) as int[];
    public string GetString(string key) => Read<string>(key, null);
    public string GetString(string key, string defaultValue) => Read(key, defaultValue);
    public string[] GetStringArray(string key) => Values.GetValueOrDefault(key) as string[];
    public byte[] GetByteArray(string key) => Values.GetValueOrDefault(key) as byte[];

    public void PutBoolean(string key, bool value) => Values[key] = value;
    public void PutInt(string key, int value) => Values[key] = value;
    public void PutIntArray(string key, int[] value) => Values[key] = value;
    public void PutString(string key, string value) => Values[key] = value;
    public void PutStringArray(string key, string[] value) => Values[key] = value;
    public void PutByteArray(string key, byte[] value) => Values[key] = value;

    internal void PutObject(string key, object value) => Values[key] = value;
    internal void PutAll(Bundle other) { foreach (var p in other.Values) Values[p.Key] = p.Value; }

    // A value of another type than asked for is converted where it reads as one (extras typed in by the phone are text).
    internal T Read<T>(string key, T defaultValue)
    {
        // Android returns the default instead of converting a value of another type, so GetInt on
        // the text "12" gives 0 there but 12 here.
        if (!Values.TryGetValue(key, out var value) || value == null) return defaultValue;
        if (value is T t) return t;
        try
        {
            if (typeof(T) == typeof(string)) return (T)(object)Convert.ToString(value, CultureInfo.InvariantCulture);
            if (typeof(T) == typeof(bool) && value is string s) return (T)(object)bool.Parse(s);
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }
        catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
        {
            return defaultValue;
        }
    }

    static Java.Lang.Object Wrap(object value) => value switch
    {
        null => null,
        Java.Lang.Object o => o,
        string s => new Java.Lang.String(s),
        Array a => new JavaArray(a),
        _ => new Java.Lang.Boxed(value),
    };

    public override string ToString() => "Bundle[{" + string.Join(", ", Values.Select(p => p.Key + "=" + (p.Value is Array a ? "[" + string.Join(",", a.Cast<object>()) + "]" : p.Value))) + "}]";

    int IParcelable.DescribeContents() => 0;
    /// <summary>
    /// Puts this same instance into the parcel, whereas Android flattens the contents, so a reader
    /// there gets a copy.
    /// </summary>
    void IParcelable.WriteToParcel(Parcel dest, ParcelableWriteFlags flags) => dest.WriteValue(this);
}
