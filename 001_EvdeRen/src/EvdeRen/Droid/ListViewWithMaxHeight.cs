/*
 * A ListView that caps its measured height at MaxHeight, so a long list scrolls inside a bounded
 * area. A value of -1 disables the cap.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
    public class ListViewWithMaxHeight : ListView
    {
        public int MaxHeight { get; set;}

        public ListViewWithMaxHeight(Context context) : base(context)
        {
        }

        public ListViewWithMaxHeight(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ListViewWithMaxHeight(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        /// <summary>
        /// With a spec size of 900 px and MaxHeight 600, the list is measured AtMost 600 and its
        /// layout height is set to 600. If LayoutParameters is null, the spec has already been
        /// rewritten before that line throws, so the exception is logged and the base measure still
        /// receives the capped spec.
        /// </summary>
        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            try 
            {
                int newHeight = MeasureSpec.GetSize(heightMeasureSpec);

                if (MaxHeight != -1 && newHeight > MaxHeight)
                {
                    newHeight = MaxHeight;
                }

                heightMeasureSpec = MeasureSpec.MakeMeasureSpec(newHeight, MeasureSpecMode.AtMost);
                this.LayoutParameters.Height = newHeight;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine($"******* ListViewWithMaxHeight exception: {ex}");
            }

            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }
    }
}
