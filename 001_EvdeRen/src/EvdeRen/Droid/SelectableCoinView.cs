/*
 * A coin with an icon that can be checked and unchecked in a selection list. Check swaps the coin
 * image for the chooser drawable, and UnCheck restores the category drawable. Touch-up events from
 * its SelectableCoinTouchBehavior are passed on through the public OnTouchUp field.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class SelectableCoinView : CoinViewWithIcon
    {
        public bool Checked { get; private set; }

        /// <summary>
        /// Replacing this field changes the handler, because the behavior's subscription reads the
        /// field each time it fires.
        /// </summary>
        public Action OnTouchUp = () => { };

        public SelectableCoinView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public SelectableCoinView(Context context) : base(context)
        {
            Initialize();
        }

        public SelectableCoinView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        void Initialize()
        {
            TouchBehavior = new SelectableCoinTouchBehavior(this);
            (TouchBehavior as SelectableCoinTouchBehavior).OnTouchUp += () => OnTouchUp();
        }

        /// <summary>
        /// Needs the coin image to exist, which SetCategory ensures. Checking twice leaves the same
        /// drawable.
        /// </summary>
        public void Check()
        {
            Checked = true;

            ImageCoin.SetImageResource(Resource.Drawable.coin_background_chooser);
        }

        public void UnCheck()
        {
            // Does nothing when not checked, so unchecking an unchecked coin does not reset its
            // drawable.
            if (Checked)
            {
                Checked = false;

                SetImageCoinResource(Category.CategoryType);
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return TouchBehavior.OnTouchEvent(e);
        }

        protected override void SetImageCoinResource(CategoryType categoryType, bool fromMainScreen = false)
        {
            // Always passes false, so the coin image is created even for NotSpending.
            // DebtRecieveToken has no case and keeps its current drawable.
            CreateImageCoinIfNeeded(categoryType, false);

            switch (categoryType)
            {
                case CategoryType.Daily:
                    ImageCoin.SetImageResource(Resource.Drawable.pul_category_day);
                    break;
                case CategoryType.Expenses:
                case CategoryType.Goal:
                case CategoryType.Debt:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_common_white);
                    break;
                case CategoryType.NotSpending:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_green);
                    break;
                case CategoryType.Exchange:
                    ImageCoin.SetImageResource(Resource.Drawable.ic_coins_change);
                    break;
            }
        }

    }
}
