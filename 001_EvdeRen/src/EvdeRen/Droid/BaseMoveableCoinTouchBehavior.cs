/*
 * Touch logic for a coin that can be dragged out of its item. A Down arms IsTouchedDown, and only
 * the next event is examined. A Move on a movable category hands the gesture to the main screen's
 * coin overlay, and an Up calls the OnTouchUp hook. TakeCoinOut, OpenWhenCoinOver and
 * CloseWhenCoinOut keep state in flags and call the RemoveImageViews and AddImageViews hooks only
 * when that state changes. Subclasses fill those hooks, using AnimateCoin and AnimateIcon.
 */
using System;

using Android.App;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class BaseMoveableCoinTouchBehavior : ICoinTouchBehavior
    {
        protected BaseCoinView CoinView;

        protected bool IsTouchedDown;
        protected bool IsCoinOutNow;
        protected bool IsOpened;

        public BaseMoveableCoinTouchBehavior(BaseCoinView coinView)
        {
            CoinView = coinView;
        }

        /// <summary>
        /// Every path returns false. Nothing is done while the enclosing item view is not active.
        /// </summary>
        public virtual bool OnTouchEvent(MotionEvent e)
        {
            if (!CoinView.FindParentItemView().IsActive)
                return false;

            if (IsTouchedDown)
            {
                try
                {
                    if (e.Action == MotionEventActions.Move)
                    {
                        // Assumes the enclosing item view is a CategoryItemView; the cast throws
                        // for any other BaseItemView.
                        var categoryItemView = (CategoryItemView)CoinView.FindParentItemView();

                        // NotSpending, DebtRecieveToken and Exchange coins, and coins of closed
                        // goals, cannot be dragged out.
                        if (categoryItemView.Category.CategoryType == CategoryType.NotSpending ||
                            categoryItemView.Category.CategoryType == CategoryType.DebtRecieveToken ||
                            categoryItemView.Category.CategoryType == CategoryType.Exchange)
                        {
                            return false;
                        }

                        if (categoryItemView.Category.GoalClosed)
                            return false;

                        TakeCoinOut(true);

                        MainScreenActivity.Current.CoinOverlay.Activate(CoinView as CoinView, e);

                        // The same event object is rewritten to Cancel after the overlay has seen
                        // it as a Move, so anything reading it afterwards sees a cancelled
                        // gesture.
                        e.Action = MotionEventActions.Cancel;

                        return false;
                    }
                    else if (e.Action == MotionEventActions.Up)
                    {
                        OnTouchUp();

                        return false;
                    }
                }
                finally
                {
                    // Runs on every event that arrives while armed, so a Down arms at most one
                    // following event. After a Move, an Up or any other action, the flag stays
                    // clear until the next Down.
                    IsTouchedDown = false;
                }
            }

            if (e.Action == MotionEventActions.Down)
            {
                IsTouchedDown = true;
            }

            return false;
        }

        /// <summary>
        /// Hooks fire only on a change. For example, two calls with true remove the image views
        /// once, and a later call with false adds them back once.
        /// </summary>
        public virtual void TakeCoinOut(bool isCoinOut, int ms = 100)
        {
            if (isCoinOut)
            {
                if (!IsCoinOutNow)
                    RemoveImageViews(ms);
            }
            else
            {
                if (IsCoinOutNow)
                    AddImageViews(ms);
            }

            IsCoinOutNow = isCoinOut;
        }

        /// <summary>
        /// A second call before CloseWhenCoinOut does nothing.
        /// </summary>
        public virtual void OpenWhenCoinOver()
        {
            if (IsOpened)
                return;

            IsOpened = true;

            RemoveImageViews();
        }

        public virtual void CloseWhenCoinOut(int ms = 100)
        {
            if (!IsOpened)
                return;

            IsOpened = false;

            AddImageViews(ms);
        }

        protected virtual void OnTouchUp()
        {
        }

        protected virtual void RemoveImageViews(int ms = 100)
        {
        }

        protected virtual void AddImageViews(int ms)
        {
        }

        /// <summary>
        /// Animates the view's x or y property. When opening, the target is CoinDiameterOpened.
        /// When closing, the target is 0 horizontally, or progressYOriginal truncated to int
        /// vertically. A hardware layer is used for the run and dropped when the animator ends.
        /// </summary>
        protected void AnimateCoin(View imageView, bool open, AnimationDirection direction, int ms, float progressYOriginal = 0)
        {
            if (imageView == null)
                return;

            imageView.SetLayerType(LayerType.Hardware, null);

            var scroll = direction == AnimationDirection.Horizontal ? "x" : "y";
            var openDimension = open ? MultipleScreens.CoinDiameterOpened :
                direction == AnimationDirection.Horizontal ? 0 : (int)progressYOriginal;
            var animator = Android.Animation.ObjectAnimator.OfFloat(imageView, scroll, openDimension);
            animator.SetDuration(ms);

            animator.AnimationEnd += (object sender, EventArgs e) =>
            {
                imageView.SetLayerType(LayerType.None, null);
            };

            animator.Start();
        }

        /// <summary>
        /// Same as AnimateCoin, except that closing always targets 0 on either axis.
        /// </summary>
        protected void AnimateIcon(View icon, bool open, AnimationDirection direction, int ms)
        {
            if (icon == null)
                return;

            icon.SetLayerType(LayerType.Hardware, null);

            var scroll = direction == AnimationDirection.Horizontal ? "x" : "y";
            var openDimension = open ? MultipleScreens.CoinDiameterOpened : 0;
            var animator = Android.Animation.ObjectAnimator.OfFloat(icon, scroll, openDimension);
            animator.SetDuration(ms);

            animator.AnimationEnd += (object sender, EventArgs e) =>
            {
                icon.SetLayerType(LayerType.None, null);
            };

            animator.Start();
        }
    }
}
