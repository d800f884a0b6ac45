/*
 * Draws a pie chart from category statistics. Each slice is that item's PercentForPie share of the
 * sum over all items, drawn clockwise from the top in the item's colour. SetData replaces the list
 * and requests a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using EvdeRen.Data;
using Color = Android.Graphics.Color;

namespace EvdeRen.Droid
{
    public class PieView : View
    {
        private readonly Paint _paint = new Paint { AntiAlias = true };
        private List<CategoryPeriodStatistics> _items = new List<CategoryPeriodStatistics>();

        public PieView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public PieView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetData(IEnumerable<CategoryPeriodStatistics> items)
        {
            _items = items.ToList();
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var size = Math.Min(Width, Height);
            // The pie is a square centred in the view. For a 400 x 300 view, size is 300 and the
            // oval spans (50, 0) to (350, 300).
            var oval = new RectF((Width - size) / 2f, (Height - size) / 2f, (Width + size) / 2f, (Height + size) / 2f);
            var total = _items.Sum(item => item.PercentForPie);
            var startAngle = -90f;
            foreach (var item in _items)
            {
                // Shares are rescaled by the total, so percents of 30 and 10 give sweeps of 270
                // and 90 degrees. A zero total gives zero sweeps, so nothing is drawn.
                var sweep = total == 0 ? 0f : (float)(item.PercentForPie / total) * 360f;
                _paint.Color = Color.Rgb(item.Color.Red, item.Color.Green, item.Color.Blue);
                canvas.DrawArc(oval, startAngle, sweep, true, _paint);
                startAngle += sweep;
            }
        }
    }
}
