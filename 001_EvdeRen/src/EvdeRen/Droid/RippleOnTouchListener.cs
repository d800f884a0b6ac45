/*
 * On API 21 and above, moves the ripple hotspot of the first child's background to the touch
 * point. It always returns false, so the touch is not consumed and still reaches other handlers.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;

namespace EvdeRen.Droid
{
    public class RippleOnTouchListener : Java.Lang.Object, View.IOnTouchListener
    {
        public bool OnTouch(View v, MotionEvent e)
        {
            if ((int)Build.VERSION.SdkInt < 21)
                return false;
            var view = (v as ViewGroup).GetChildAt(0);
            Drawable background = view?.Background;
            background?.SetHotspot(e.GetX(), e.GetY());
            return false;
        }
    }
}
