// Stand-in for Android.Views.LayoutInflater (Mono.Android): builds view trees from the app's Resources/layout/<name>.xml.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Util;
using Android.Widget;

namespace Android.Views;

public class LayoutInflater : Java.Lang.Object
{
    internal static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";

    protected LayoutInflater(Context context) { Context = context; }

    public Context Context { get; }

    public static LayoutInflater From(Context context) => new LayoutInflater(context);
    public static LayoutInflater FromContext(Context context) => From(context);

    public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

    public View Inflate(int resource, ViewGroup root, bool attachToRoot) =>
        Inflate(AppResources.LoadLayout(resource), root, attachToRoot);

    public View Inflate(System.Xml.XmlReader parser, ViewGroup root) =>
        Inflate(XElement.Load(parser), root, root != null);

    View Inflate(XElement element, ViewGroup root, bool attachToRoot)
    {
        if (element.Name.LocalName == "merge")
        {
            if (root == null || !attachToRoot)
                throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
            InflateChildren(element, root);
            return root;
        }
        var view = CreateView(element);
        if (view is ViewGroup group) InflateChildren(element, group);
        if (root == null) return view;
        var lp = LayoutParamsFor(root, element);
        if (!attachToRoot)
        {
            view.LayoutParameters = lp;
            return view;
        }
        root.AddView(view, -1, lp);
        return root;
    }

    void InflateChildren(XElement parent, ViewGroup group)
    {
        foreach (var e in parent.Elements())
        {
            switch (e.Name.LocalName)
            {
                // Both are skipped, whereas Android gives focus to the parent view for
                // requestFocus and sets the parent view's tag for tag.
                case "requestFocus":
                case "tag":
                    continue;
                case "include":
                    var layout = AppResources.LayoutId((string)e.Attribute("layout"));
                    var included = AppResources.LoadLayout(layout);
                    if (included.Name.LocalName == "merge") { InflateChildren(included, group); continue; }
                    var view = Inflate(included, group, false);
                    var id = Attr(e, "id");
                    if (id != null) view.Id = AppResources.Id(id);
                    if (Attr(e, "layout_width") != null) view.LayoutParameters = LayoutParamsFor(group, e);
                    if (Attr(e, "visibility") is string vis) view.Visibility = Visibility(vis);
                    group.AddView(view, -1, view.LayoutParameters);
                    continue;
                default:
                    Inflate(e, group, true);
                    continue;
            }
        }
    }

    View CreateView(XElement e)
    {
        var name = e.Name.LocalName;
        if (name == "view") name = (string)e.Attribute("class") ?? "View";
        var attrs = new XmlAttributeSet(e);
        View view;
        // An empty FrameLayout takes the place of a fragment here, whereas Android creates the
        // named fragment and puts its view at this spot.
        if (name == "fragment" || name == "androidx.fragment.app.FragmentContainerView")
            view = new FrameLayout(Context);
        else
        {
            // A name that resolves to no type becomes a FrameLayout when the element has children
            // and a plain View when it has none, whereas Android throws an InflateException.
            var type = ViewTypes.Resolve(name) ?? (e.HasElements ? typeof(FrameLayout) : typeof(View));
            view = Construct(type, attrs);
        }
        // the attributes were read by the view's own constructors; a view that did not hand them on still gets its id
        if (view.Id == View.NoId && Attr(e, "id") is string id) view.Id = AppResources.Id(id);
        return view;
    }

    View Construct(Type type, IAttributeSet attrs)
    {
        try
        {
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            if (ctor != null) return (View)ctor.Invoke(new object[] { Context, attrs });
            ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet), typeof(int) });
            if (ctor != null) return (View)ctor.Invoke(new object[] { Context, attrs, 0 });
            ctor = type.GetConstructor(new[] { typeof(Context) });
            if (ctor != null) return (View)ctor.Invoke(new object[] { Context });
        }
        catch (TargetInvocationException ex) when (ex.InnerException != null)
        {
            System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
        }
        // Android throws an InflateException here, not an InvalidOperationException.
        throw new InvalidOperationException("Binary XML: error inflating class " + type.FullName);
    }

    static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XElement e)
    {
        var lp = parent.CreateLayoutParams(Dimension(Attr(e, "layout_width")), Dimension(Attr(e, "layout_height")));
        if (lp is ViewGroup.MarginLayoutParams m)
        {
            int all = Dimension(Attr(e, "layout_margin"));
            m.SetMargins(Dimension(Attr(e, "layout_marginLeft") ?? Attr(e, "layout_marginStart"), all),
                Dimension(Attr(e, "layout_marginTop"), all),
                Dimension(Attr(e, "layout_marginRight") ?? Attr(e, "layout_marginEnd"), all),
                Dimension(Attr(e, "layout_marginBottom"), all));
        }
        if (lp is LinearLayout.LayoutParams llp && float.TryParse(Attr(e, "layout_weight"), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var w))
            llp.Weight = w;
        return lp;
    }

    internal static string Attr(XElement e, string name) => (string)e.Attribute(AndroidNs + name);

    internal static ViewStates Visibility(string v) => v switch
    {
        "gone" => ViewStates.Gone,
        "invisible" => ViewStates.Invisible,
        _ => ViewStates.Visible
    };

    // sizes in pixels: dp and sp at the stand-in screen's density; @dimen references read from values/*.xml
    static int Dimension(string value, int fallback = 0)
    {
        if (value == null) return fallback;
        if (value == "match_parent" || value == "fill_parent") return ViewGroup.LayoutParams.MatchParent;
        if (value == "wrap_content") return ViewGroup.LayoutParams.WrapContent;
        var res = Android.Content.Res.Resources.Instance;
        if (value.StartsWith("@dimen/"))
        {
            var id = AppResources.Value("dimen", value.Substring(7));
            return id == 0 ? 0 : res.GetDimensionPixelSize(id);
        }
        var digits = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
        if (!float.TryParse(digits, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var f)) return 0;
        // Any unit other than dp, dip or sp, such as pt, in or mm, counts as pixels here, whereas
        // Android converts those units. For example, "10mm" gives 10.
        return value.EndsWith("dp") || value.EndsWith("dip") || value.EndsWith("sp") ? (int)MathF.Round(f * res.DisplayMetrics.Density) : (int)f;
    }
}

// The attributes of a layout element, as the inflater hands them to the view's (Context, IAttributeSet) constructor.
sealed class XmlAttributeSet : Java.Lang.Object, IAttributeSet
{
    public XmlAttributeSet(XElement element) { Element = element; }

    public XElement Element { get; }

    // android:<name>, with @string references resolved
    public static string Text(IAttributeSet attrs, string name) => AppResources.Text(Raw(attrs, name));

    public static string Raw(IAttributeSet attrs, string name) =>
        attrs is XmlAttributeSet x ? LayoutInflater.Attr(x.Element, name) : null;
}

// Element names of the layout files to view types: framework short names to the stand-in's classes, dotted names to the project's classes.
static class ViewTypes
{
    static Dictionary<string, Type> _byFullName;
    static Dictionary<string, Type> _bySimpleName;

    public static Type Resolve(string name)
    {
        if (_byFullName == null) Build();
        // Full names match without regard to case, and a dotted name falls back to its last part,
        // whereas Android needs the exact class name.
        if (_byFullName.TryGetValue(name.ToLowerInvariant(), out var t)) return t;
        var simple = name.Substring(name.LastIndexOf('.') + 1);
        return _bySimpleName.TryGetValue(simple, out t) ? t : null;
    }

    static void Build()
    {
        _byFullName = new Dictionary<string, Type>();
        _bySimpleName = new Dictionary<string, Type>();
        // framework classes first, so their short names win over project classes of the same name
        foreach (var t in typeof(View).Assembly.GetTypes().Concat(Android.Host.Device.AppTypes()))
        {
            if (!typeof(View).IsAssignableFrom(t) || t.IsAbstract || t.IsNested) continue;
            _byFullName.TryAdd(t.FullName.ToLowerInvariant(), t);
            _bySimpleName.TryAdd(t.Name, t);
        }
    }
}

// The app's generated Resource class and Resources/ folder, as the inflater reads them (names and ids through Resources).
static class AppResources
{
    static Android.Content.Res.Resources Res => Android.Content.Res.Resources.Instance;

    public static int Value(string kind, string name) => Res.GetIdentifier(name, kind, null);

    public static string Name(string kind, int value) => Android.Content.Res.Resources.NameOf(kind, value);

    // "@+id/x", "@id/x", "@android:id/x"
    public static int Id(string reference)
    {
        var name = reference.Substring(reference.IndexOf('/') + 1);
        if (reference.StartsWith("@android:"))
        {
            var f = typeof(Android.Resource.Id).GetField(string.Concat(name.Split('_').Where(p => p.Length > 0).Select(p => char.ToUpperInvariant(p[0]) + p.Substring(1))));
            return f == null ? View.NoId : Convert.ToInt32(f.GetValue(null));
        }
        var id = Value("id", name);
        return id == 0 ? View.NoId : id;
    }

    public static int LayoutId(string reference) => reference == null ? 0 : Value("layout", reference.Substring(reference.IndexOf('/') + 1));

    public static XElement LoadLayout(int resource) => LoadXml("layout", resource);

    public static XElement LoadXml(string kind, int resource)
    {
        var name = Name(kind, resource) ?? throw new InvalidOperationException($"Resource ID #0x{resource:x} is not a {kind}");
        var path = System.IO.Path.Combine(Android.Host.Device.ResourcesDir, kind, name + ".xml");
        if (!File.Exists(path)) throw new InvalidOperationException($"{kind}/{name}.xml is not in {Android.Host.Device.ResourcesDir}");
        return XElement.Load(path);
    }

    // a literal, or "@string/name" from values/*.xml
    public static string Text(string value)
    {
        if (value == null || !value.StartsWith("@string/")) return value;
        var id = Value("string", value.Substring(8));
        return id == 0 ? value : Res.GetString(id);
    }
}
