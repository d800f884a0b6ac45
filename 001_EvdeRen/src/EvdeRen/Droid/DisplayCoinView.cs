/*
 * A display-only coin with an icon. Its touch behavior is an EmptyCoinTouchBehavior, and it
 * chooses coin drawables from its own table.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using EvdeRen.Data;
using MainScreen.Coins.Factory;
using MainScreen.Coins.Progress;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class DisplayCoinView : CoinViewWithIcon
    {
        public DisplayCoinView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public DisplayCoinView(Context context) : base(context)
        {
            Initialize();
        }

        public DisplayCoinView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The base constructors leave TouchBehavior unset; this fills it.
            TouchBehavior = new EmptyCoinTouchBehavior(this);
        }

        /// <summary>
        /// This table differs from the base one. Daily uses the category-day drawable, NotSpending
        /// gets the green coin, and Exchange gets no drawable. Types without a case keep whatever
        /// drawable the coin image already had.
        /// </summary>
        protected override void SetImageCoinResource(CategoryType categoryType, bool fromMainScreen = false)
        {
            CreateImageCoinIfNeeded(categoryType, fromMainScreen);

            switch (categoryType)
            {
                case CategoryType.Daily:
                    ImageCoin.SetImageResource(Resource.Drawable.pul_category_day);
                    break;
                case CategoryType.Expenses:
                case CategoryType.Goal:
                case CategoryType.Debt:
                case CategoryType.DebtRecieveToken:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_common_white);
                    break;
                case CategoryType.NotSpending:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_green);
                    break;
            }
        }
    }
}
