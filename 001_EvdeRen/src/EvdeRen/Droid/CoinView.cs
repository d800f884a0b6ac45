/*
 * The main-screen coin: a CoinViewWithIcon that adds a progress view, built by a factory resolved
 * from the IoC container, and an optional lock overlay. SetCategory always applies the main-screen
 * rules. It then creates the progress view once, places it directly beneath the child whose tag
 * the progress view names, and passes it the category and colour. Touches go to a
 * CoinStandartTouchBehavior.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;
using MainScreen.Coins.Factory;
using MainScreen.Coins.Progress;

namespace EvdeRen.Droid
{
    public class CoinView : CoinViewWithIcon
    {
        /// <summary>
        /// Both properties read the progress view, so they are usable only after SetCategory has
        /// created it.
        /// </summary>
        public View ImageProgress => coinProgressView.GetView();

        public float ProgressYOriginal => coinProgressView.GetProgress();

        private ICoinProgressFactory coinProgressFactory;
        private ICoinProgressView coinProgressView;

        View LockView;

        public CoinView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public CoinView(Context context) : base(context)
        {
            Initialize();
        }

        public CoinView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// The lock overlay is created on the first locking call and afterwards only switched
        /// between Visible and Gone. Unlocking before any lock does nothing. Because it is added
        /// last, it sits above the other children.
        /// </summary>
        public void UpdateViewOpacity(bool lockFlag)
        {
            if (lockFlag)
            {
                if (LockView == null)
                {
                    LockView = new View(Context);
                    var arams = new RelativeLayout.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
                    arams.AddRule(LayoutRules.CenterInParent);
                    LockView.LayoutParameters = arams;
                    LockView.SetBackgroundResource(Resource.Drawable.coin_background_day_out);
                    AddView(LockView);
                }
                else
                {
                    LockView.Visibility = ViewStates.Visible;
                }
            }
            else
            {
                if (LockView != null)
                {
                    LockView.Visibility = ViewStates.Gone;
                }
            }
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            return TouchBehavior.OnTouchEvent(e);
        }

        public override void SetCategory(Category category, ExpenseColor color, bool fromMainScreen = false)
        {

            // Passes true whatever the caller gave, so a NotSpending category gets no coin image
            // here.
            base.SetCategory(category, color, true);
            AddProgressViewIfNeeded(category.CategoryType);
            coinProgressView.SetCategory(category, color);
        }

        private void AddProgressViewIfNeeded(CategoryType categoryType)
        {
            if (coinProgressView == null)
            {
                // The kind of progress view is chosen from the category type of the first
                // SetCategory call only; later calls reuse it.
                coinProgressView = coinProgressFactory.Create(Context, categoryType);
                var viewUnder = FindViewWithTag(coinProgressView.GetViewTagToPlaceUnder());
                if (viewUnder == null)
                {
                    throw new System.Exception();
                }

                // Inserting at the found child's index pushes that child up by one, so the
                // progress view draws just under it. A missing tag throws.
                var viewUnderIndex = IndexOfChild(viewUnder);
                AddView(
                    coinProgressView.GetView(),
                    viewUnderIndex,
                    coinProgressView.GetLayoutParams());
            }
        }

        private void Initialize()
        {
            TouchBehavior = new CoinStandartTouchBehavior(this);
            coinProgressFactory = EvdeRen.Logic.IoCContainer.Container.Resolve<ICoinProgressFactory>();
        }
    }
}
