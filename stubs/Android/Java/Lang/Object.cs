// Stand-in of the Android host (Mono.Android): Java.Lang.Object, the managed peer with a handle kept in a plain handle table.
using Android.Runtime;

namespace Java.Lang;

public class Object : IJavaObject, IDisposable
{
    static long _lastHandle;
    static readonly Dictionary<IntPtr, WeakReference<Object>> _peers = new();

    IntPtr _handle;
    bool _lazyHandle;

    public Object() { _lazyHandle = true; }

    public Object(IntPtr handle, JniHandleOwnership transfer) { SetHandle(handle, transfer); }

    public IntPtr Handle
    {
        get
        {
            if (_handle == IntPtr.Zero && _lazyHandle) SetHandle(NewHandle(), JniHandleOwnership.TransferLocalRef);
            return _handle;
        }
    }

    protected virtual IntPtr ThresholdClass => IntPtr.Zero;
    protected virtual Type ThresholdType => GetType();

    protected void SetHandle(IntPtr value, JniHandleOwnership transfer)
    {
        _lazyHandle = false;
        _handle = value;
        if (value == IntPtr.Zero) return;
        lock (_peers)
        {
            if (!_peers.TryGetValue(value, out var peer) || !peer.TryGetTarget(out _)) _peers[value] = new WeakReference<Object>(this);
        }
    }

    /// <summary>
    /// Handles come from a process-wide counter, not JNI references, so no Java object lies behind
    /// them.
    /// </summary>
    internal static IntPtr NewHandle() => new IntPtr(Interlocked.Increment(ref _lastHandle));

    internal static Object Peek(IntPtr handle)
    {
        if (handle == IntPtr.Zero) return null;
        lock (_peers) return _peers.TryGetValue(handle, out var peer) && peer.TryGetTarget(out var o) ? o : null;
    }

    /// <summary>
    /// Returns only a peer already in the table and ignores transfer; Mono.Android makes a new
    /// wrapper when none exists.
    /// </summary>
    public static T GetObject<T>(IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => Peek(handle) as T;

    public static T GetObject<T>(IntPtr jnienv, IntPtr handle, JniHandleOwnership transfer) where T : class, IJavaObject => Peek(handle) as T;

    protected Object Clone()
    {
        var copy = (Object)MemberwiseClone();
        copy._handle = IntPtr.Zero;
        copy._lazyHandle = true;
        return copy;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only drops the table entry; no Java reference is released, unlike Mono.Android.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_handle == IntPtr.Zero) return;
        lock (_peers) _peers.Remove(_handle);
        _handle = IntPtr.Zero;
        _lazyHandle = false;
    }

    public static implicit operator Object(string value) => value == null ? null : new String(value);
    public static implicit operator Object(int value) => new Boxed(value);
    public static implicit operator Object(float value) => new Boxed(value);
    public static implicit operator Object(long value) => new Boxed(value);

    public static explicit operator string(Object value) => value?.ToString();
    public static explicit operator int(Object value) => Convert.ToInt32(Unbox(value));
    public static explicit operator float(Object value) => Convert.ToSingle(Unbox(value));

    static object Unbox(Object value) => value is Boxed b ? b.Value
        : value is String s ? s.ToString()
        : throw new InvalidCastException($"Unable to convert {value?.GetType().Name ?? "null"} to a number.");
}

// A Java box (java.lang.Integer, Float, Long ...) around a .NET value; equal by value.
internal sealed class Boxed : Object
{
    public Boxed(object value) { Value = value; }
    public object Value { get; }
    public override bool Equals(object obj) => obj is Boxed b && Equals(Value, b.Value);
    public override int GetHashCode() => Value?.GetHashCode() ?? 0;
    public override string ToString() => Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture);
}
