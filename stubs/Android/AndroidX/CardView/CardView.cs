// Stand-in for AndroidX.CardView.Widget.CardView: a plain frame.
using Android.Content;
using Android.Util;
using Android.Widget;

namespace AndroidX.CardView.Widget;

/// <summary>
/// No rounded corners or elevation are drawn here, unlike AndroidX CardView.
/// </summary>
public class CardView : FrameLayout
{
    public CardView(Context context) : base(context) { }
    public CardView(Context context, IAttributeSet attrs) : base(context, attrs) { }
}
