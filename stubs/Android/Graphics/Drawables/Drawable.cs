// Stand-in of the Android host (Mono.Android): Drawable and BitmapDrawable (nothing is drawn).
namespace Android.Graphics.Drawables;

public abstract class Drawable : Java.Lang.Object
{
    public virtual int IntrinsicWidth => -1;

    public void SetColorFilter(Color color, PorterDuff.Mode mode) { }
    public void SetHotspot(float x, float y) { }
}

public class BitmapDrawable : Drawable
{
    public BitmapDrawable(Content.Res.Resources res, Bitmap bitmap) { Bitmap = bitmap; }

    public Bitmap Bitmap { get; }
    public override int IntrinsicWidth => Bitmap?.Width ?? -1;
}
