/*
 * Draws a 20dp red badge with a white count in it, pinned to the top-right corner of a FrameLayout
 * parent. All three constructors share Initialize, which sets the layout and builds both paints
 * once. SetNotificationsCount stores the count, hides the view when the count is zero or negative
 * and forces a redraw. OnDraw then paints the circle and the number on top of it.
 */
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid.MainScreen
{
    public class BaseIndicatorView : View
    {
        private int _notificationsCount;
        private int _circleCenterX;
        private int _circleCenterY;
        private int _circleRadius;
        private Paint _circlePaint;
        private Paint _textPaint;

        public BaseIndicatorView(Context context) : base(context)
        {
            Initialize(context);
        }

        public BaseIndicatorView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public BaseIndicatorView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        private void Initialize(Context context)
        {
            // These layout params assume a FrameLayout parent; Right|Top gravity anchors the badge
            // to that parent's corner.
            LayoutParameters = new FrameLayout.LayoutParams(MultipleScreens.DpToPx(20F), MultipleScreens.DpToPx(20F))
            {
                Gravity = GravityFlags.Right | GravityFlags.Top
            };
            
            SetBackgroundColor(Color.Transparent);

            // Centre and radius are all 10dp, so the circle exactly fills the 20x20dp view.
            _circleCenterX = _circleCenterY = _circleRadius = MultipleScreens.DpToPx(10F);

            _circlePaint = new Paint(PaintFlags.AntiAlias);

            _circlePaint.SetStyle(Paint.Style.Fill);
            _circlePaint.Color = context.Resources.GetColor(Resource.Color.red);

            _textPaint = new Paint();
            _textPaint.AntiAlias = true;

            _textPaint.SetStyle(Paint.Style.Fill);
            _textPaint.Color = Color.White;

            _textPaint.TextSize = context.Resources.GetDimension(Resource.Dimension.premium_saleScreen_notificationIconTextSize);
            _textPaint.SetTypeface(TypeFaces.GetTypeFace(context, "Roboto-Regular.ttf"));
        }

        public void SetNotificationsCount(int count)
        {
            _notificationsCount = count;
            Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
            Invalidate();
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);
            
            canvas.DrawCircle(_circleCenterX, _circleCenterY, _circleRadius, _circlePaint);
            
            DrawText(canvas);
        }

        /// <summary>
        /// Re-applies visibility from the stored count without redrawing; virtual, so subclasses
        /// may replace the rule.
        /// </summary>
        public virtual void UpdateVisibility()
        {
            Visibility = _notificationsCount > 0 ? ViewStates.Visible : ViewStates.Gone;
        }

        private void DrawText(Canvas canvas)
        {
            // The count is drawn as-is, with no cap or abbreviation.
            string text = _notificationsCount.ToString();

            var bounds = new Rect();

            _textPaint.GetTextBounds(text, 0, text.Length, bounds);
            
            // Horizontal centring uses 19dp rather than the 20dp width. At 2px per dp with a
            // 10px-wide glyph, x = 38/2 - 10/2 = 14.
            int x = MultipleScreens.DpToPx(19F) / 2 - bounds.Width() / 2;
            // y is the text baseline: half the height, minus half the glyph height, plus 8dp. At
            // 2px per dp with 14px-high digits, y = 20 - 7 + 16 = 29.
            int y = MultipleScreens.DpToPx(20F) / 2 - bounds.Height() / 2 + MultipleScreens.DpToPx(8F);
            
            canvas.DrawText(text, x, y, _textPaint);
        }
    }
}
