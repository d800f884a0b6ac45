// Stand-in for Android.Widget.ImageView, ImageButton and ProgressBar (Mono.Android): keep the image set; nothing is drawn.
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget;

public class ImageView : View
{
    public ImageView(Context context) : base(context) { }
    public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
    public ImageView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
    protected ImageView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

    public Drawable Drawable { get; private set; }
    public Matrix ImageMatrix { get; set; }

    /// <summary>
    /// The resource ID is ignored and Drawable becomes null in this stub, whereas Android loads
    /// that resource's drawable and shows it.
    /// </summary>
    public virtual void SetImageResource(int resId) => Drawable = null;
    public void SetImageDrawable(Drawable drawable) => Drawable = drawable;
    /// <summary>
    /// Drawable becomes null here, whereas Android wraps the bitmap in a BitmapDrawable that
    /// Drawable then returns.
    /// </summary>
    public void SetImageBitmap(Bitmap bm) => Drawable = null;

    public void SetScaleType(ScaleType scaleType) { }

    public sealed class ScaleType : Java.Lang.Object
    {
        ScaleType() { }
        public static ScaleType CenterInside { get; } = new();
        public static ScaleType Matrix { get; } = new();
    }
}

public class ImageButton : ImageView
{
    public ImageButton(Context context) : base(context) { }
    public ImageButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
}

public class ProgressBar : View
{
    public ProgressBar(Context context) : base(context) { }
    public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }

    public Drawable IndeterminateDrawable { get; } = new SpinnerDrawable();

    sealed class SpinnerDrawable : Drawable
    {
    }
}
