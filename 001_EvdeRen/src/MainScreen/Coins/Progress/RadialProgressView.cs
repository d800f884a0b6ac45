/*
 * Draws a category's progress as a pie on the coin: a grey full disc with a colored wedge on top,
 * starting at twelve o'clock and sweeping clockwise. SetCategory stores the ratio of spent amount
 * to limit, sizes the view to the coin diameter and invalidates it, so OnDraw repaints with the
 * new value.
 */
using System;

// android classes
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Graphics;
using Android.Util;
using Android.Media;
using Android.Database;
using Android.Provider;
using Android.Views.Animations;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Droid;

using Android.Content.Res;
using Evderen.Services.CommonLogic.Enums;

namespace MainScreen.Coins.Progress
{
    public class RadialProgressView : View, ICoinProgressView
    {
        private Paint arcPaint;
        private Paint clearPaint;

        /// <summary>
        /// Ratio of amount to limit, not clamped here. OnDraw caps the sweep at a full circle.
        /// </summary>
        float _progress;

        private readonly float arcWidth = MultipleScreens.DpToPx(3);

        #region constructors

        /// <summary>
        /// Wrapper constructor for an existing Java object. It skips Initialize, so both paints
        /// stay null for such instances.
        /// </summary>
        public RadialProgressView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public RadialProgressView(Context context) : base(context)
        {
            Initialize();
        }

        public RadialProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public RadialProgressView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public RadialProgressView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
            ResolveDependencies();
            this.arcPaint = new Paint();
            this.arcPaint.Color = this.Resources.GetColor(Resource.Color.progressColorDefaultExpense);
            this.arcPaint.AntiAlias = true;
            this.arcPaint.SetStyle(Paint.Style.Fill);

            this.clearPaint = new Paint();
            this.clearPaint.Color = Color.Rgb(182, 183, 184);
            this.clearPaint.AntiAlias = true;
            this.clearPaint.SetStyle(Paint.Style.Fill);

            this._progress = 0;
        }

        public string GetViewTagToPlaceUnder()
        {
            return "ImageCoin";
        }

        public RelativeLayout.LayoutParams GetLayoutParams()
        {
            return new RelativeLayout.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
        }

        private void ResolveDependencies()
        {
        }

        public void SetCategory(Category category, ExpenseColor color)
        {
            // An amount of 30 with a limit of 120 gives 0.25. A zero limit gives 1, a full disc,
            // instead of dividing by zero.
            this._progress = category.PeriodizedLimitAmount == 0 ? 1 : (float)(category.Amount / category.PeriodizedLimitAmount);

            var layoutparams = new RelativeLayout.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            this.LayoutParameters = layoutparams;

            this.Invalidate();
        }

        /// <summary>
        /// Returns the ratio itself, unlike the matrix view, which returns a pixel offset.
        /// </summary>
        public float GetProgress()
        {
            return this._progress;
        }

        public Android.Views.View GetImageProgress()
        {
            return this;
        }

        public Android.Views.View GetView()
        {
            return this;
        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            RectF outerRect = new RectF(0.0f, 0.0f, MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            // A progress of 0.25 sweeps 90 degrees, and 1 or more draws the whole circle.
            float angle = this._progress < 1 ? 360.0f * _progress : 360.0f;

            System.Console.WriteLine(String.Format(" ************* Progress = {0}, Angle = {1}", this._progress, angle));

            canvas.DrawArc(outerRect, 0f, 360.0f, true, this.clearPaint);
            // Canvas angles start at three o'clock, so -90 begins the wedge at the top. useCenter
            // true joins the arc to the centre, which fills a wedge.
            canvas.DrawArc(outerRect, -90f, angle, true, this.arcPaint);
        }
    }
}
