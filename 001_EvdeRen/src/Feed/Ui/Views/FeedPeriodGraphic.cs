/*
 * Custom view that draws a horizontal bar split into two colored parts, with widths proportional
 * to two values.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Color = Android.Graphics.Color;

namespace Feed.Ui.Views
{
    public class FeedPeriodGraphic : View
    {
        private readonly Paint _paint = new Paint { AntiAlias = true };
        private decimal _first;
        private decimal _second;
        private Color _primary;
        private Color _secondary;

        public FeedPeriodGraphic(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FeedPeriodGraphic(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetValues(decimal first, decimal second, Color primary, Color secondary, bool isPurple = false)
        {
            // Negative values are clamped to zero so neither part can get a negative width.
            _first = Math.Max(first, 0);
            _second = Math.Max(second, 0);
            _primary = primary;
            _secondary = secondary;
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            var total = _first + _second;
            // Example: first 30, second 10, width 200 gives firstWidth 150, so primary spans 0 to
            // 150 and secondary 150 to 200. When both values are zero, the whole bar is the
            // secondary color.
            var firstWidth = total == 0 ? 0 : (float)(_first / total) * Width;
            var y = Height / 2f;
            // The stroke is as thick as the view and drawn along its vertical middle, so each line
            // fills the full height.
            _paint.StrokeWidth = Height;

            _paint.Color = _primary;
            canvas.DrawLine(0, y, firstWidth, y, _paint);
            _paint.Color = _secondary;
            canvas.DrawLine(firstWidth, y, Width, y, _paint);
        }
    }
}
