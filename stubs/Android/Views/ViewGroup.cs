// Stand-in for Android.Views.ViewGroup (Mono.Android): keeps its children in order; FindViewById walks them.
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace Android.Views;

public abstract class ViewGroup : View, IViewParent
{
    readonly List<View> _children = new();

    protected ViewGroup(Context context) : base(context) { }
    protected ViewGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
    protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected ViewGroup(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
    protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    IViewParent IViewParent.Parent => Parent;

    /// <summary>
    /// Reading the children here first runs EnsureLayout, so pending adapter rows get built.
    /// Android's child accessors never trigger layout.
    /// </summary>
    public int ChildCount { get { EnsureLayout(); return _children.Count; } }
    public View GetChildAt(int index) { EnsureLayout(); return index >= 0 && index < _children.Count ? _children[index] : null; }
    public int IndexOfChild(View child) { EnsureLayout(); return _children.IndexOf(child); }

    // adapter views build their item views here (the stand-in's layout pass), on demand or when the UI loop runs
    internal virtual void EnsureLayout() { }

    public void AddView(View child) => AddView(child, -1, child.LayoutParameters);
    public void AddView(View child, int index) => AddView(child, index, child.LayoutParameters);

    public virtual void AddView(View child, int index, ViewGroup.LayoutParams @params)
    {
        if (child.Parent != null)
            throw new InvalidOperationException("The specified child already has a parent. You must call removeView() on the child's parent first.");
        child.LayoutParameters = Fit(@params ?? child.LayoutParameters);
        child.Parent = this;
        if (index < 0 || index > _children.Count) _children.Add(child);
        else _children.Insert(index, child);
    }

    public void RemoveView(View view)
    {
        if (_children.Remove(view)) view.Parent = null;
    }

    public void RemoveViewAt(int index)
    {
        var v = _children[index];
        _children.RemoveAt(index);
        v.Parent = null;
    }

    public void RemoveAllViews()
    {
        foreach (var v in _children) v.Parent = null;
        _children.Clear();
    }

    /// <summary>
    /// Only Clickable is checked here. Android also leaves long-clickable children unpressed.
    /// </summary>
    protected virtual void DispatchSetPressed(bool pressed)
    {
        foreach (var c in _children)
            if (!pressed || !c.Clickable) c.Pressed = pressed;
    }

    internal virtual LayoutParams CreateLayoutParams(int width, int height) => new MarginLayoutParams(width, height);

    // params of another layout's kind are turned into this layout's kind (size and margins kept), as the platform does
    LayoutParams Fit(LayoutParams p)
    {
        var own = CreateLayoutParams(p?.Width ?? LayoutParams.WrapContent, p?.Height ?? LayoutParams.WrapContent);
        if (p != null && own.GetType().IsInstanceOfType(p)) return p;
        if (p is MarginLayoutParams m && own is MarginLayoutParams o) o.SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
        return own;
    }

    /// <summary>
    /// The parent's specs are passed on unchanged here. Android derives each child's spec from the
    /// parent's padding and the child's layout params.
    /// </summary>
    protected void MeasureChild(View child, int parentWidthMeasureSpec, int parentHeightMeasureSpec) =>
        child.Measure(parentWidthMeasureSpec, parentHeightMeasureSpec);

    internal override View FindViewTraversal(Func<View, bool> match)
    {
        if (match(this)) return this;
        EnsureLayout();
        foreach (var c in _children.ToArray())
        {
            var v = c.FindViewTraversal(match);
            if (v != null) return v;
        }
        return null;
    }

    public class LayoutParams : Java.Lang.Object
    {
        public const int MatchParent = -1;
        public const int WrapContent = -2;

        public LayoutParams(int width, int height) { Width = width; Height = height; }
        public LayoutParams(LayoutParams source) : this(source.Width, source.Height) { }

        public int Width { get; set; }
        public int Height { get; set; }
    }

    public class MarginLayoutParams : LayoutParams
    {
        public MarginLayoutParams(int width, int height) : base(width, height) { }
        public MarginLayoutParams(LayoutParams source) : base(source)
        {
            if (source is MarginLayoutParams m) SetMargins(m.LeftMargin, m.TopMargin, m.RightMargin, m.BottomMargin);
        }

        public int LeftMargin { get; set; }
        public int TopMargin { get; set; }
        public int RightMargin { get; set; }
        public int BottomMargin { get; set; }

        public void SetMargins(int left, int top, int right, int bottom)
        {
            LeftMargin = left; TopMargin = top; RightMargin = right; BottomMargin = bottom;
        }
    }
}
