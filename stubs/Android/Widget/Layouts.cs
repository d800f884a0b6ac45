// Stand-in for the Android.Widget layouts of Mono.Android (LinearLayout, RelativeLayout, FrameLayout, HorizontalScrollView): containers that keep their children and layout params; no layout pass.
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public enum Orientation { Horizontal = 0, Vertical = 1 }

public enum LayoutRules
{
    LeftOf = 0, RightOf = 1, Above = 2, Below = 3, AlignBaseline = 4, AlignLeft = 5, AlignTop = 6, AlignRight = 7,
    AlignBottom = 8, AlignParentLeft = 9, AlignParentTop = 10, AlignParentRight = 11, AlignParentBottom = 12,
    CenterInParent = 13, CenterHorizontal = 14, CenterVertical = 15, AlignParentStart = 20
}

public class LinearLayout : ViewGroup
{
    public LinearLayout(Context context) : base(context) { }
    public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { ReadOrientation(attrs); }
    public LinearLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { ReadOrientation(attrs); }

    void ReadOrientation(IAttributeSet attrs) =>
        Orientation = XmlAttributeSet.Raw(attrs, "orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
    protected LinearLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public Orientation Orientation { get; set; }
    /// <summary>
    /// Ignored in this stub; Android's LinearLayout stores the gravity and aligns its children by
    /// it.
    /// </summary>
    public void SetGravity(GravityFlags gravity) { }

    internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

    public new class LayoutParams : MarginLayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
        public LayoutParams(int width, int height, float weight) : base(width, height) { Weight = weight; }
        public LayoutParams(ViewGroup.LayoutParams p) : base(p) { }

        public float Weight { get; set; }
        public GravityFlags Gravity { get; set; }
    }
}

public class RelativeLayout : ViewGroup
{
    public RelativeLayout(Context context) : base(context) { }
    public RelativeLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public RelativeLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected RelativeLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public void SetGravity(GravityFlags gravity) { }
    /// <summary>
    /// Empty here, so no child is ever positioned; Android's RelativeLayout places each child by
    /// its rules in this step.
    /// </summary>
    protected virtual void OnLayout(bool changed, int l, int t, int r, int b) { }

    internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

    public new class LayoutParams : MarginLayoutParams
    {
        public LayoutParams(int w, int h) : base(w, h) { }

        /// <summary>
        /// Both overloads drop the rule in this stub, so children get no relative placement;
        /// Android records each verb and subject on the params.
        /// </summary>
        public void AddRule(LayoutRules verb) { }
        public void AddRule(LayoutRules verb, int subject) { }
    }
}

public class FrameLayout : ViewGroup
{
    public FrameLayout(Context context) : base(context) { }
    public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    public FrameLayout(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
    protected FrameLayout(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

    internal override ViewGroup.LayoutParams CreateLayoutParams(int width, int height) => new LayoutParams(width, height);

    public new class LayoutParams : MarginLayoutParams
    {
        public LayoutParams(int width, int height) : base(width, height) { }
        public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }

        public GravityFlags Gravity { get; set; }
    }
}

public class HorizontalScrollView : FrameLayout
{
    public HorizontalScrollView(Context context) : base(context) { }
    public HorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public HorizontalScrollView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected HorizontalScrollView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    /// <summary>
    /// Jumps to the position at once, unlike Android, which animates the scroll.
    /// </summary>
    public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
}
