/*
 * Reads a view's top-left corner relative to its window, not the screen, and returns it as a
 * ViewLocation with float X and Y.
 */
using Android.Views;

namespace EvdeRen.Droid
{
    public static class ViewExtensions
    {
        public static ViewLocation Location(this View view)
        {
            var location = new int[2];
            view.GetLocationInWindow(location);

            return new ViewLocation()
            {
                X = location[0],
                Y = location[1]
            };
        }
    }

    public class ViewLocation
    {
        public float X { get; set; }
        public float Y { get; set; }
    }
}
