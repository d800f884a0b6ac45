// Stand-in of the Android host (Mono.Android): Resources read from the app's Resources/values/*.xml (Device.ResourcesDir),
// with ids and names matched by reflection on the app's generated Resource class (Device.ResourceClass).
using System.Globalization;
using System.Reflection;
using System.Xml.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Content.Res;

public class Resources : Java.Lang.Object
{
    internal static readonly Resources Instance = new();

    static readonly Dictionary<string, string> _kinds = new()
    {
        ["dimen"] = "Dimension", ["attr"] = "Attribute", ["anim"] = "Animation", ["bool"] = "Boolean",
    };

    Dictionary<(string Kind, string Name), XElement> _values;
    List<XElement> _styles;

    public Configuration Configuration { get; } = new();
    /// <summary>
    /// Fixed at density 2 and 720 by 1280 pixels in this stub; Android reports the real screen.
    /// </summary>
    public DisplayMetrics DisplayMetrics { get; } = new() { Density = 2f, WidthPixels = 720, HeightPixels = 1280 };

    public string GetString(int id) => Text(Value("string", id));

    public Color GetColor(int id) => new(ColorOf(Value("color", id)));

    public float GetDimension(int id) => Dimension(Value("dimen", id));

    /// <summary>
    /// MathF.Round rounds halves to even, so 1.25dp at density 2 gives 2.5 and becomes 2, and a
    /// tiny nonzero size becomes 0; Android rounds halves away from zero and gives at least 1 pixel
    /// for a nonzero size.
    /// </summary>
    public int GetDimensionPixelSize(int id) => (int)MathF.Round(GetDimension(id));

    public Drawable GetDrawable(int id) => new ResourceDrawable(id);

    public int GetIdentifier(string name, string defType, string defPackage)
    {
        if (defPackage == "android" || Device.ResourceClass == null) return 0;
        var field = Nested(defType)?.GetField(name, BindingFlags.Public | BindingFlags.Static);
        return field == null ? 0 : Convert.ToInt32(field.GetValue(null));
    }

    // ---- reading the app's resources

    static Type Nested(string kind) => Device.ResourceClass?.GetNestedType(
        _kinds.TryGetValue(kind, out var n) ? n : char.ToUpperInvariant(kind[0]) + kind.Substring(1));

    internal static string NameOf(string kind, int id) =>
        Nested(kind)?.GetFields(BindingFlags.Public | BindingFlags.Static)
            .FirstOrDefault(f => f.FieldType == typeof(int) && (int)f.GetValue(null) == id)?.Name;

    XElement Value(string kind, int id)
    {
        var name = NameOf(kind, id) ?? throw new NotFoundException($"Resource ID #0x{id:x}");
        return Find(kind, name) ?? throw new NotFoundException($"Resource {kind}/{name} is not in values/*.xml");
    }

    XElement Find(string kind, string name)
    {
        Load();
        return _values.GetValueOrDefault((kind, name));
    }

    // values/ first, then values-xhdpi/ (the stand-in phone is an xhdpi screen) over it.
    void Load()
    {
        var dir = System.IO.Path.Combine(Device.ResourcesDir, "values");
        if (_values != null) return;
        var values = new Dictionary<(string, string), XElement>();
        var styles = new List<XElement>();
        foreach (var folder in new[] { dir, dir + "-xhdpi" })
        {
            if (!Directory.Exists(folder)) continue;
            foreach (var file in Directory.EnumerateFiles(folder, "*.xml").OrderBy(f => f, StringComparer.Ordinal))
                foreach (var e in XElement.Load(file).Elements())
                {
                    var kind = e.Name.LocalName switch
                    {
                        "item" => (string)e.Attribute("type"),
                        "string-array" or "integer-array" => "array",
                        var k => k,
                    };
                    if (kind == "style") styles.Add(e);
                    else if (kind != null && e.Attribute("name") != null) values[(kind, (string)e.Attribute("name"))] = e;
                }
        }
        _values = values;
        _styles = styles;
    }

    // "@color/x" and "@string/x" point at other values; "?attr" references are not followed.
    XElement Follow(XElement e)
    {
        for (int i = 0; i < 10 && e.Value.Trim() is var v && v.StartsWith('@') && v.Contains('/'); i++)
        {
            var kind = v.Substring(1, v.IndexOf('/') - 1);
            e = Find(kind, v.Substring(v.IndexOf('/') + 1)) ?? throw new NotFoundException("Resource " + v);
        }
        return e;
    }

    string Text(XElement e)
    {
        var s = Follow(e).Value.Trim();
        if (s.Length >= 2 && s[0] == '"' && s[^1] == '"') s = s[1..^1];
        return s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");
    }

    int ColorOf(XElement e) => Color.ParseColor(Follow(e).Value.Trim()).ToArgb();

    float Dimension(XElement e) => Dimension(Follow(e).Value.Trim());

    /// <summary>
    /// In this stub, "in" and "mm" pass through unscaled and "sp" ignores the font scale; Android
    /// multiplies them by xdpi, xdpi/25.4 and scaledDensity.
    /// </summary>
    internal float Dimension(string text)
    {
        var unit = new string(text.SkipWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
        var number = float.Parse(text.Substring(0, text.Length - unit.Length), CultureInfo.InvariantCulture);
        return unit switch
        {
            "dp" or "dip" or "sp" => number * DisplayMetrics.Density,
            "pt" => number * DisplayMetrics.Density * 160f / 72f,
            _ => number,
        };
    }

    // The value of a theme attribute: the first style of the app that sets it (the app's themes share their items).
    internal bool ResolveAttribute(int attrId, TypedValue outValue)
    {
        var name = NameOf("attr", attrId);
        Load();
        var item = name == null ? null : _styles.SelectMany(s => s.Elements("item")).FirstOrDefault(i => (string)i.Attribute("name") == name);
        if (item == null) return false;
        var v = item.Value.Trim();
        if (v.StartsWith('@') && v.Contains('/'))
        {
            var kind = v.Substring(1, v.IndexOf('/') - 1);
            var field = Nested(kind)?.GetField(v.Substring(v.IndexOf('/') + 1), BindingFlags.Public | BindingFlags.Static);
            outValue.ResourceId = field == null ? 0 : Convert.ToInt32(field.GetValue(null));
            if (kind == "color") outValue.Data = ColorOf(item);
            else if (kind == "dimen") outValue.Data = (int)MathF.Round(Dimension(item));
        }
        else if (v.StartsWith('#')) outValue.Data = Color.ParseColor(v).ToArgb();
        else if (v.Length > 0 && (char.IsDigit(v[0]) || v[0] == '-')) outValue.Data = (int)MathF.Round(Dimension(v));
        return true;
    }

    public sealed class Theme : Java.Lang.Object
    {
        internal static readonly Theme Instance = new();

        /// <summary>
        /// resolveRefs is ignored, and the value comes from the first of the app's styles that sets
        /// the attribute, not from this theme and its parents as on Android.
        /// </summary>
        public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) => Resources.Instance.ResolveAttribute(resid, outValue);
    }

    public class NotFoundException : System.Exception
    {
        public NotFoundException(string message) : base(message) { }
    }

    // A drawable of the app's resources, known by its id (nothing is drawn); an image, as the app's drawables are on the phone.
    internal sealed class ResourceDrawable : BitmapDrawable
    {
        public ResourceDrawable(int id) : base(null, Bitmap.Sized(0, 0)) { ResourceId = id; }

        public int ResourceId { get; }

        public override string ToString() => "@drawable/" + (NameOf("drawable", ResourceId) ?? NameOf("mipmap", ResourceId) ?? ResourceId.ToString());
    }
}

public sealed class Configuration : Java.Lang.Object
{
    public Java.Util.Locale Locale => Java.Util.Locale.Default;
}

public sealed class AssetManager : Java.Lang.Object
{
    internal static readonly AssetManager Instance = new();
}
