/*
 * Provides a three-position slider: a draggable thumb over a track, with labels above and below
 * its left end, centre and right end. A touch near the thumb starts a drag that follows the finger
 * and reports positions through OnMovement. A tap elsewhere, or the end of a drag, animates the
 * thumb to the nearest third and reports the choice through ToggleStateSelected. OnLayout
 * recentres the labels over their track positions on every layout pass.
 */
using System;
using Android.Animation;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidX.Interpolator.View.Animation;

namespace EvdeRen.Droid.Premium
{
    public class PremiumToggleState : FrameLayout 
    {
        private ImageView thumb;
        private FrameLayout bg;
        private TextView leftTopText, middleTopText, rightTopText, leftBotText, middleBotText, rightBotText;

        private bool touchActivated;
        private float touchXShift;

        /// <summary>
        /// No-op defaults, so both delegates can be invoked without null checks until a consumer
        /// replaces them.
        /// </summary>
        public Action<ToggleState> ToggleStateSelected = (b) => { };
        public Action<float> OnMovement = (b) => { };

        public PremiumToggleState(Context context) : base(context)
        {
            Initialize();
        }

        public PremiumToggleState(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumToggleState(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Inflates into this view, so the layout must define thumb, bg and all six label ids.
            LayoutInflater.FromContext(this.Context).Inflate(Resource.Layout.InAppMultipleChooseControlNew, this);

            thumb = FindViewById<ImageView>(Resource.Id.thumb);
            bg = FindViewById<FrameLayout>(Resource.Id.bg);
            leftTopText = FindViewById<TextView>(Resource.Id.leftTopText);
            middleTopText = FindViewById<TextView>(Resource.Id.middleTopText);
            rightTopText = FindViewById<TextView>(Resource.Id.rightTopText);
            leftBotText = FindViewById<TextView>(Resource.Id.leftBotText);
            middleBotText = FindViewById<TextView>(Resource.Id.middleBotText);
            rightBotText = FindViewById<TextView>(Resource.Id.rightBotText);

            leftTopText.Typeface = middleTopText.Typeface = rightTopText.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Medium.ttf");
            leftBotText.Typeface = middleBotText.Typeface = rightBotText.Typeface = TypeFaces.GetTypeFace(this.Context, "Roboto-Regular.ttf");
        }

        public void SetTopTexts(string left, string middle, string right)
        {
            leftTopText.Text = left;
            middleTopText.Text = middle;
            rightTopText.Text = right;
        }

        public void SetBottomTexts(string left, string middle, string right)
        {
            leftBotText.Text = left;
            middleBotText.Text = middle;
            rightBotText.Text = right;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            var bgLeft = bg.Left;
            var bgRight = bg.Right;
            // Thumb X is its left edge, so the math below adds or subtracts thumbRadius to reason
            // about the thumb's centre.
            var thumbRadius = thumb.Width / 2;

            var bgLength = bgRight - bgLeft;

            switch (e.Action)
            {
                case MotionEventActions.Down:
                    var hit = GetExtendedHitRect(thumb);                    
                    touchActivated = IsPointInsideRect(hit, (int)e.GetX(), (int)e.GetY());

                    if (touchActivated)
                    {
                        // Keeps the gap between the finger and the thumb's left edge, so a drag
                        // moves the thumb without snapping it under the finger.
                        touchXShift = thumb.GetX() - e.GetX();
                    }
                    else
                    {
                        // The tap is shifted by thumbRadius before a third is chosen. With a track
                        // from 0 to 300 and radius 20, a tap at 90 counts as 110 and selects
                        // Middle.
                        AdjustThumbPosition(e.GetX() + thumbRadius, bgLeft, bgRight, bgLength, thumbRadius);
                    }

                    return true;

                case MotionEventActions.Move:

                    float xMoved = e.GetX() + touchXShift;

                    // Moves the thumb only while its centre stays within the track; out-of-range
                    // positions are ignored rather than clamped.
                    if (touchActivated && xMoved >= bgLeft - thumbRadius && xMoved <= bgRight - thumbRadius)
                    {
                        thumb.SetX(xMoved);
                        OnMovement(xMoved);
                    }

                    return true;

                case MotionEventActions.Up:
                    touchActivated = false;
                    touchXShift = 0;                 

                    // Snaps using the raw finger X, without the Down-time shift, so a tap reports
                    // a selection on both Down and Up.
                    AdjustThumbPosition(e.GetX(), bgLeft, bgRight, bgLength, thumbRadius);

                    return true;
            }

            return base.OnTouchEvent(e);
        }

        /// <summary>
        /// Splits the track into thirds, and a boundary value goes to the lower state because Left
        /// is tested first. With bgLeft 0 and length 300, touches at 100, 150 and 201 select Left,
        /// Middle and Right. Each target puts the thumb centre on the track's left end, midpoint or
        /// right end.
        /// </summary>
        private void AdjustThumbPosition(float touchX, float bgLeft, float bgRight, float bgLength, float thumbRadius)
        {
            if (touchX <= bgLeft + bgLength / 3f)
            {
                AnimateMotion(bgLeft - thumbRadius);
                ToggleStateSelected(ToggleState.Left);

                return;
            }

            if (touchX >= bgLeft + bgLength / 3f && touchX <= bgLeft + 2f * bgLength / 3f)
            {
                AnimateMotion(bgLeft + bgLength / 2f - thumbRadius);
                ToggleStateSelected(ToggleState.Middle);

                return;
            }

            AnimateMotion(bgRight - thumbRadius);
            ToggleStateSelected(ToggleState.Right);            
        }

        /// <summary>
        /// Grows the thumb's hit area by 100px on each side and by 50px above and below, in raw
        /// pixels rather than dp.
        /// </summary>
        private Rect GetExtendedHitRect(View view)
        {
            var rect = new Rect();
            view.GetHitRect(rect);

            rect.Left -= 100;
            rect.Right += 100;

            rect.Top -= 50;
            rect.Bottom += 50;

            return rect;
        }

        /// <summary>
        /// Animates the "x" property from the thumb's current position, so a new animation starts
        /// wherever the last one left it.
        /// </summary>
        private void AnimateMotion(float newX, int duration = 100)
        {
            var animator = ObjectAnimator.OfFloat(thumb, "x", thumb.GetX(), newX);
            animator.SetInterpolator(new FastOutSlowInInterpolator());
            animator.SetDuration(duration);
            animator.Start();
        }

        private bool IsPointInsideRect(Rect rect, int x, int y)
        {
            return x >= rect.Left && x <= rect.Right && y >= rect.Top && y <= rect.Bottom;
        }

        protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
            base.OnLayout(changed, left, top, right, bottom);

            // End labels are centred on the track's edges; middle labels are centred on this
            // view's own width.
            leftTopText.SetX(bg.Left - leftTopText.MeasuredWidth / 2);
            middleTopText.SetX((Right - Left) / 2 - middleTopText.MeasuredWidth / 2);
            rightTopText.SetX(bg.Right - rightTopText.MeasuredWidth / 2);

            leftBotText.SetX(bg.Left - leftBotText.MeasuredWidth / 2);
            middleBotText.SetX((Right - Left) / 2 - middleBotText.MeasuredWidth / 2);
            rightBotText.SetX(bg.Right - rightBotText.MeasuredWidth / 2);
        }
    }
}
