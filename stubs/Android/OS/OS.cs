// Stand-in of the Android host (Mono.Android): Android.OS build facts, Handler (posting to the phone's UI loop),
// parcels, and the small system services.
using Android.Host;

namespace Android.OS;

public class Build : Java.Lang.Object
{
    /// <summary>
    /// Fixed values here, whereas on a device these come from its build properties.
    /// </summary>
    public static string Brand => "EvdeRen";
    public static string Model => "Stand-in Phone";

    public class VERSION : Java.Lang.Object
    {
        public static string Release => "13";
        public static BuildVersionCodes SdkInt => (BuildVersionCodes)33;
    }
}

public enum BuildVersionCodes
{
    JellyBean = 16,
    JellyBeanMr1 = 17,
    Lollipop = 21,
    M = 23,
    O = 26,
}

public class Environment : Java.Lang.Object
{
    public static Java.IO.File ExternalStorageDirectory => new(Device.ExternalStorageDir);
}

public class Handler : Java.Lang.Object
{
    public bool Post(Action action)
    {
        Device.Post(action);
        return true;
    }

    public bool Post(Java.Lang.IRunnable r)
    {
        Device.Post(r.Run);
        return true;
    }
}

public interface IBinder
{
}

public interface IParcelable
{
    int DescribeContents();
    void WriteToParcel(Parcel dest, ParcelableWriteFlags flags);
}

public interface IParcelableCreator
{
    Java.Lang.Object CreateFromParcel(Parcel source);
    Java.Lang.Object[] NewArray(int size);
}

[Flags]
public enum ParcelableWriteFlags
{
    None = 0,
    ReturnValue = 1,
}

// Values written in order and read back in the same order.
public sealed class Parcel : Java.Lang.Object
{
    readonly List<object> _values = new();
    int _read;

    internal Parcel() { }

    internal void WriteValue(object value) => _values.Add(value);
    object Next() => _read < _values.Count ? _values[_read++] : null;

    public void WriteDouble(double val) => _values.Add(val);
    public void WriteInt(int val) => _values.Add(val);
    public void WriteString(string val) => _values.Add(val);
    public double ReadDouble() => Next() is double d ? d : 0;
    public int ReadInt() => Next() is int i ? i : 0;
    public string ReadString() => Next() as string;
}

public class Vibrator : Java.Lang.Object
{
    /// <summary>
    /// Does nothing here, whereas Android vibrates the device for the given time.
    /// </summary>
    public void Vibrate(long milliseconds) { }
}
