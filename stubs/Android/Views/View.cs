// Stand-in for Android.Views.View (Mono.Android): a plain view that keeps what is set; no measuring or drawing.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views;

public class View : Java.Lang.Object
{
    public const int NoId = -1;

    ViewStates _visibility = ViewStates.Visible;
    ViewTreeObserver _observer;
    IOnTouchListener _touchListener;
    Drawable _background;
    int _width, _height, _measuredWidth, _measuredHeight, _left, _top;

    public View(Context context) { Context = context; }
    public View(Context context, IAttributeSet attrs) : this(context)
    {
        if (XmlAttributeSet.Raw(attrs, "id") is string id) Id = AppResources.Id(id);
        if (XmlAttributeSet.Text(attrs, "tag") is string tag) Tag = tag;
        if (XmlAttributeSet.Raw(attrs, "visibility") is string vis) _visibility = LayoutInflater.Visibility(vis);
        if (XmlAttributeSet.Raw(attrs, "enabled") is string en) Enabled = en == "true";
        if (XmlAttributeSet.Raw(attrs, "clickable") is string cl) Clickable = cl == "true";
    }

    public View(Context context, IAttributeSet attrs, int defStyleAttr) : this(context, attrs) { }
    public View(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : this(context, attrs) { }
    protected View(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public Context Context { get; internal set; }
    public Resources Resources => Context?.Resources;
    public int Id { get; set; } = NoId;
    public Java.Lang.Object Tag { get; set; }
    public virtual ViewStates Visibility { get => _visibility; set => _visibility = value; }
    public bool Enabled { get; set; } = true;
    public float Alpha { get; set; } = 1f;
    public bool Clickable { get; set; }
    public bool LongClickable { get; set; }
    public bool Focusable { get; set; }
    public bool FocusableInTouchMode { get; set; }
    public bool Pressed { get; set; }
    public bool Selected { get; set; }
    public bool DuplicateParentStateEnabled { get; set; }
    public bool HorizontalFadingEdgeEnabled { get; set; }
    public bool HorizontalScrollBarEnabled { get; set; }
    public bool VerticalScrollBarEnabled { get; set; }
    public Color DrawingCacheBackgroundColor { get; set; }
    public OverScrollMode OverScrollMode { get; set; }
    public StatusBarVisibility SystemUiVisibility { get; set; }
    public ViewGroup.LayoutParams LayoutParameters { get; set; }
    public Drawable Background => _background;
    public int PaddingLeft { get; private set; }
    public int PaddingTop { get; private set; }
    public int PaddingRight { get; private set; }
    public int PaddingBottom { get; private set; }
    public int ScrollX { get; private set; }
    public int ScrollY { get; private set; }
    public int Width => _width;
    public int Height => _height;
    public int MeasuredWidth => _measuredWidth;
    public int MeasuredHeight => _measuredHeight;
    public int Left => _left;
    public int Top => _top;
    public int Right => _left + _width;
    public int Bottom => _top + _height;
    public IViewParent Parent { get; internal set; }
    public bool HasFocus { get; private set; }

    public View RootView
    {
        get
        {
            View v = this;
            while (v.Parent is View p) v = p;
            return v;
        }
    }

    public bool IsShown
    {
        get
        {
            for (View v = this; v != null; v = v.Parent as View)
                if (v.Visibility != ViewStates.Visible) return false;
            return true;
        }
    }

    public ViewTreeObserver ViewTreeObserver
    {
        get
        {
            var root = RootView;
            return root._observer ??= new ViewTreeObserver();
        }
    }

    public event EventHandler Click;
    public event EventHandler<LongClickEventArgs> LongClick;
    public bool HasOnClickListeners => Click != null;

    public virtual bool PerformClick()
    {
        if (Click == null) return false;
        Click(this, EventArgs.Empty);
        return true;
    }

    public bool PerformLongClick()
    {
        if (LongClick == null) return false;
        var e = new LongClickEventArgs(true);
        LongClick(this, e);
        return e.Handled;
    }

    public void SetOnTouchListener(IOnTouchListener l) => _touchListener = l;

    public virtual bool DispatchTouchEvent(MotionEvent e)
    {
        if (Enabled && _touchListener != null && _touchListener.OnTouch(this, e)) return true;
        return OnTouchEvent(e);
    }

    public virtual bool OnTouchEvent(MotionEvent e)
    {
        // Here any enabled view clicks on an Up action, with no Down before it and whether or not
        // it is clickable. Android performs the click only for a clickable view that was pressed.
        if (e.Action == MotionEventActions.Up && Enabled) return PerformClick();
        return Clickable;
    }

    public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

    public View FindViewById(int id)
    {
        if (id == NoId) return null;
        return FindViewTraversal(v => v.Id == id);
    }

    public View FindViewWithTag(Java.Lang.Object tag) => FindViewTraversal(v => v.Tag != null && v.Tag.Equals(tag));

    internal virtual View FindViewTraversal(Func<View, bool> match) => match(this) ? this : null;

    public static View Inflate(Context context, int resource, ViewGroup root) => LayoutInflater.From(context).Inflate(resource, root);

    public bool Post(Action action)
    {
        Android.Host.Device.Post(action);
        return true;
    }

    /// <summary>
    /// The delay is ignored here, so the action is queued at once. Android waits delayMillis first.
    /// </summary>
    public bool PostDelayed(Action action, long delayMillis) => Post(action);

    public bool RequestFocus()
    {
        if (!Enabled || Visibility != ViewStates.Visible) return false;
        // Focusable is not checked here. Android's RequestFocus returns false for a view that is
        // not focusable.
        RootView.FindViewTraversal(v => { v.HasFocus = false; return false; });
        HasFocus = true;
        return true;
    }


    /// <summary>
    /// Both calls do nothing here, while Android schedules a redraw and a layout pass.
    /// </summary>
    public void Invalidate() { }
    public void RequestLayout() { }
    public virtual void Draw(Canvas canvas) => OnDraw(canvas);
    protected virtual void OnDraw(Canvas canvas) { }
    /// <summary>
    /// The default measure here is 0 by 0. Android's default takes the spec's size for EXACTLY and
    /// AT_MOST specs.
    /// </summary>
    protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) => SetMeasuredDimension(0, 0);
    protected virtual void OnScrollChanged(int l, int t, int oldl, int oldt) { }
    protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh) { }
    protected virtual int[] OnCreateDrawableState(int extraSpace) => new int[extraSpace];
    public void RefreshDrawableState() => OnCreateDrawableState(0);
    protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
    {
        var i = Array.IndexOf(baseState, 0);
        if (i < 0) i = baseState.Length - additionalState.Length;
        Array.Copy(additionalState, 0, baseState, Math.Max(0, i), Math.Min(additionalState.Length, baseState.Length));
        return baseState;
    }

    public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

    protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
    {
        _measuredWidth = measuredWidth;
        _measuredHeight = measuredHeight;
    }

    public void Layout(int l, int t, int r, int b)
    {
        int ow = _width, oh = _height;
        _left = l; _top = t; _width = r - l; _height = b - t;
        if (ow != _width || oh != _height) OnSizeChanged(_width, _height, ow, oh);
    }

    public void ScrollTo(int x, int y)
    {
        int ox = ScrollX, oy = ScrollY;
        ScrollX = x; ScrollY = y;
        if (ox != x || oy != y) OnScrollChanged(x, y, ox, oy);
    }

    public float GetX() => _left;
    public float GetY() => _top;
    /// <summary>
    /// SetX and SetY move Left and Top here, while Android sets the translation and leaves Left and
    /// Top unchanged.
    /// </summary>
    public void SetX(float x) => _left = (int)x;
    public void SetY(float y) => _top = (int)y;

    public void GetHitRect(Rect outRect) => outRect.Set(Left, Top, Right, Bottom);

    public void GetLocationInWindow(int[] outLocation) => GetLocationOnScreen(outLocation);

    public void GetLocationOnScreen(int[] outLocation)
    {
        int x = 0, y = 0;
        for (View v = this; v != null; v = v.Parent as View) { x += v.Left - v.ScrollX; y += v.Top - v.ScrollY; }
        outLocation[0] = x;
        outLocation[1] = y;
    }

    public void SetPadding(int left, int top, int right, int bottom)
    {
        PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom;
    }

    /// <summary>
    /// The colour is ignored here and Background stays as it was, while Android replaces the
    /// background with a colour drawable.
    /// </summary>
    public void SetBackgroundColor(Color color) { }
    public void SetBackgroundDrawable(Drawable d) => _background = d;
    public void SetBackgroundResource(int resid) { }
    public void SetFadingEdgeLength(int length) { }
    public void SetLayerType(LayerType layerType, Paint paint) { }

    public interface IOnTouchListener
    {
        bool OnTouch(View v, MotionEvent e);
    }

    public class LongClickEventArgs : EventArgs
    {
        public LongClickEventArgs(bool handled) { Handled = handled; }
        public bool Handled { get; set; }
    }

    public static class MeasureSpec
    {
        const int ModeMask = 3 << 30;
        public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
        public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
    }
}
