/*
 * A horizontal scroll view that raises each scroll change as an OnScrolled event carrying the new
 * and previous horizontal offsets; vertical offsets are dropped.
 */
using System;
using Android.Content;
using Android.Widget;

namespace EvdeRen.Droid.Statistics.Chart
{
    public class ChartScrollEventArgs : EventArgs
    {
        public int l;
        public int oldl;
    }

    public class ScrollViewWithEvents : HorizontalScrollView
    {
        /// <summary>
        /// Starts with an empty handler, so raising the event never needs a null check.
        /// </summary>
        public event EventHandler<ChartScrollEventArgs> OnScrolled = (sender, args) => { };

        public ScrollViewWithEvents(Context context) : base(context)
        {
        }

        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);
            OnScrolled(this, new ChartScrollEventArgs { l = l, oldl = oldl });
        }
    }
}
