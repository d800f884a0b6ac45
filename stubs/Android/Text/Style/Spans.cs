// Stand-in for the Android.Text.Style spans of Mono.Android: markers of the styling asked for (nothing is drawn).
using Android.Graphics;

namespace Android.Text.Style;

public class ForegroundColorSpan : Java.Lang.Object
{
    /// <summary>
    /// Android's span keeps this color; this stub drops it.
    /// </summary>
    public ForegroundColorSpan(Color color) { }
}

public class RelativeSizeSpan : Java.Lang.Object
{
    public RelativeSizeSpan(float proportion) { }
}

public class StrikethroughSpan : Java.Lang.Object
{
}

public class UnderlineSpan : Java.Lang.Object
{
}
