// Stand-in of the Android host (Mono.Android): Android.Util (a log that keeps nothing, display metrics, typed values, LruCache).
namespace Android.Util;

public interface IAttributeSet
{
}

public enum ComplexUnitType
{
    Px = 0,
    Dip = 1,
    Sp = 2,
}

public class DisplayMetrics : Java.Lang.Object
{
    public float Density { get; internal set; }
    public int HeightPixels { get; internal set; }
    public int WidthPixels { get; internal set; }
}

public enum LogLevel
{
    Verbose = 2,
    Debug = 3,
    Info = 4,
    Warn = 5,
    Error = 6,
}

public sealed class Log : Java.Lang.Object
{
    /// <summary>
    /// Returns 0, whereas Android returns the number of bytes written to the log.
    /// </summary>
    public static int Error(string tag, string msg) => 0;
    public static int Info(string tag, string msg) => 0;
}

public class TypedValue : Java.Lang.Object
{
    public int Data { get; internal set; }
    public int ResourceId { get; internal set; }

    /// <summary>
    /// Sp scales by Density here, whereas Android uses scaledDensity, which follows the user's font
    /// size.
    /// </summary>
    public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
        unit == ComplexUnitType.Px ? value : value * metrics.Density;

    // The stand-in keeps dimension data already in pixels (Resources.Theme.ResolveAttribute).
    public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics) => data;
}

// A map that drops the least recently used entries once the sizes of its entries pass maxSize.
public class LruCache : Java.Lang.Object
{
    readonly int _maxSize;
    readonly LinkedList<(Java.Lang.Object Key, Java.Lang.Object Value)> _order = new();
    readonly Dictionary<Java.Lang.Object, LinkedListNode<(Java.Lang.Object Key, Java.Lang.Object Value)>> _map = new();
    int _size;

    public LruCache(int maxSize) { _maxSize = maxSize; }

    public Java.Lang.Object Get(Java.Lang.Object key)
    {
        lock (_map)
        {
            if (!_map.TryGetValue(key, out var node)) return null;
            _order.Remove(node);
            _order.AddFirst(node);
            return node.Value.Value;
        }
    }

    public Java.Lang.Object Put(Java.Lang.Object key, Java.Lang.Object value)
    {
        lock (_map)
        {
            Java.Lang.Object previous = null;
            if (_map.TryGetValue(key, out var old))
            {
                previous = old.Value.Value;
                _size -= SizeOf(key, previous);
                _order.Remove(old);
            }
            _map[key] = _order.AddFirst((key, value));
            _size += SizeOf(key, value);
            while (_size > _maxSize && _order.Last != null)
            {
                var last = _order.Last.Value;
                _order.RemoveLast();
                _map.Remove(last.Key);
                _size -= SizeOf(last.Key, last.Value);
            }
            return previous;
        }
    }

    protected virtual int SizeOf(Java.Lang.Object key, Java.Lang.Object value) => 1;
}
