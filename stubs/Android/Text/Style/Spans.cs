// Stand-in for the Android.Text.Style spans of Mono.Android: plain records of the styling asked for.
using Android.Graphics;

namespace Android.Text.Style;

public class ForegroundColorSpan : Java.Lang.Object
{
    public ForegroundColorSpan(Color color) { ForegroundColor = color; }
    public Color ForegroundColor { get; }
}

public class RelativeSizeSpan : Java.Lang.Object
{
    public RelativeSizeSpan(float proportion) { SizeChange = proportion; }
    public float SizeChange { get; }
}

public class StrikethroughSpan : Java.Lang.Object
{
}

public class UnderlineSpan : Java.Lang.Object
{
}
