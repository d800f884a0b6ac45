/*
 * Custom view that draws one filled, antialiased circle centred in its bounds, in a color set from
 * either the app's own Color type or an Android color.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidColor = Android.Graphics.Color;

namespace Feed.Ui.Views
{
    public class FeedPeriodCircle : View
    {
        private readonly Paint _paint = new Paint { AntiAlias = true };

        public FeedPeriodCircle(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public FeedPeriodCircle(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public void SetColor(EvdeRen.Data.Common.Color color)
        {
            // Builds an opaque Android color from the red, green and blue parts.
            SetColor(AndroidColor.Rgb(color.Red, color.Green, color.Blue));
        }

        public void SetColor(AndroidColor color)
        {
            _paint.Color = color;
            // Invalidate schedules a redraw so the new color shows.
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            // The radius is half the shorter side, so the circle fits a non-square view; e.g.
            // 40x20 gives radius 10 centred at (20,10).
            canvas.DrawCircle(Width / 2f, Height / 2f, Math.Min(Width, Height) / 2f, _paint);
        }
    }
}
