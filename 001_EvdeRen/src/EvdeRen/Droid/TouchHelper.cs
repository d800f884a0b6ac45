/*
 * Hit-tests touches against views in screen coordinates. The view's on-screen position plus its
 * width and height form a rectangle that the event's raw coordinates are checked against. The
 * comparisons are strict, so a point exactly on an edge counts as outside, and a view that is not
 * shown never matches.
 */
using Android.Views;

namespace EvdeRen.Droid
{
    public static class TouchHelper
    {
        public static bool OnTouchIfInside(MotionEvent ev, View view)
        {
            // Because of the short-circuit, the view receives the event only when the touch lands
            // inside it.
            return TouchHelper.IsPointInside(ev.RawX, ev.RawY, view) && view.OnTouchEvent(ev);
        }
        public static bool IsPointInside(float x, float y, View view)
        {
            if (!view.IsShown) return false;
            int[] location = new int[2];
            view.GetLocationOnScreen(location);

            int viewX = location[0];
            int viewX2 = location[0] + view.Width;
            int viewY = location[1];
            int viewY2 = location[1] + view.Height;
            // Example: a 50 x 40 view at (100, 200) accepts x strictly between 100 and 150 and y
            // strictly between 200 and 240.
            if ((viewX < x && x < viewX2) && (viewY < y && y < viewY2))
            {
                return true;
            }
            return false;
        }
        public static bool IsTouchInsideInnerLayout(MotionEvent ev, PanelView view)
        {
            if (!view.IsShown) return false;
            int[] location = new int[2];
            view.GetLocationOnScreen(location);
            float left = location[0];
            float right = location[0] + view.Width;
            float top = location[1];
            float bottom = location[1] + view.Height;
            // Runs the same bounds test as IsPointInside on the panel's whole on-screen rectangle,
            // with the work delegated to IsPointInsideRect.
            return IsPointInsideRect(ev.RawX, ev.RawY, left, top, right, bottom);
        }
        public static bool IsPointInsideRect(float pointX, float pointY, float Left, float Top, float Right, float Bottom)
        {
            if ((Left < pointX && pointX < Right) && (Top < pointY && pointY < Bottom))
            {
                return true;
            }
            return false;
        }
    }
}
