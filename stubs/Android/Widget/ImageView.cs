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

    public int ImageResource { get; private set; }
    public Drawable Drawable { get; private set; }
    public Bitmap ImageBitmap { get; private set; }
    public Matrix ImageMatrix { get; set; }

    public virtual void SetImageResource(int resId)
    {
        ImageResource = resId;
        Drawable = null;
        ImageBitmap = null;
    }

    public void SetImageDrawable(Drawable drawable)
    {
        Drawable = drawable;
        ImageResource = 0;
        ImageBitmap = null;
    }

    public void SetImageBitmap(Bitmap bm)
    {
        ImageBitmap = bm;
        Drawable = null;
        ImageResource = 0;
    }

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
