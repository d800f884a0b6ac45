/*
 * A circular coin widget: a square RelativeLayout of CoinDiameter per side whose drawing is
 * clipped to a circle from API 18. Subclasses call SetImageCoinResource, which adds the coin image
 * as the bottom child the first time and then picks its drawable from the category type. Touch
 * handling is handed to the public TouchBehavior. FindParentItemView walks up the view tree to the
 * enclosing BaseItemView and caches the first match.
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

namespace EvdeRen.Droid
{
    public class BaseCoinView : RelativeLayout
    {
        public ImageView ImageCoin { get; protected set; }

        private BaseItemView _parent;
        private Path _circleClipPath;
        /// <summary>
        /// Set once the coin image has been added, so later category changes only swap its drawable
        /// instead of adding another child.
        /// </summary>
        protected bool ImageCoinCreated;
        /// <summary>
        /// Subclasses set this in their Initialize. CoinView, SelectableCoinView and SmsCoinView
        /// forward their OnTouchEvent to it.
        /// </summary>
        public ICoinTouchBehavior TouchBehavior;

        public BaseCoinView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public BaseCoinView(Context context) : base(context)
        {
            Initialize();
        }

        public BaseCoinView(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        private void Initialize()
        {
            ImageCoinCreated = false;

            SetBackgroundResource(Resource.Drawable.coin_background_chooser);

            _circleClipPath = new Path();
            // The circle is centred on the coin and sized by the opened diameter. For example,
            // CoinDiameter 100 and CoinDiameterOpened 120 give centre (50, 50) and radius 60, so
            // the clip reaches past the coin's own edges.
            _circleClipPath.AddCircle(MultipleScreens.CoinDiameter / 2, MultipleScreens.CoinDiameter / 2,
                    MultipleScreens.CoinDiameterOpened / 2, Path.Direction.Cw);

        }

        protected override void OnDraw(Canvas canvas)
        {
            base.OnDraw(canvas);

            try
            {
                // Clipping is only attempted from API 18. Any exception from clipping is caught
                // and logged, and drawing goes on unclipped.
                if ((int)Build.VERSION.SdkInt >= 18)
                    canvas.ClipPath(_circleClipPath);
            }
            catch (Exception)
            {
                System.Console.WriteLine($"BaseCoinView OnDraw crash");
            }
        }

        protected void CreateImageCoinIfNeeded(CategoryType categoryType, bool fromMainScreen = false)
        {
            if (!ImageCoinCreated)
            {
                // On the main screen a NotSpending category gets no coin image at all; every other
                // combination creates one.
                if (!fromMainScreen || categoryType != CategoryType.NotSpending)
                {
                    ImageCoin = new ImageView(Context);
                    ImageCoin.LayoutParameters = new LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
                    ImageCoin.Tag = "ImageCoin";

                    // Index 0 puts the coin image under any children already added, such as the
                    // category icon, so it draws behind them.
                    AddView(ImageCoin, 0);
                    ImageCoinCreated = true;
                }
            }
        }

        protected virtual void SetImageCoinResource(CategoryType categoryType, bool fromMainScreen = false)
        {
            CreateImageCoinIfNeeded(categoryType, fromMainScreen);

            // Types without a case, NotSpending among them, leave the drawable unchanged. This
            // also means ImageCoin is never touched in the main-screen NotSpending case, where
            // none was created.
            switch (categoryType)
            {
                case CategoryType.Daily:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_day_active);
                    break;
                case CategoryType.Expenses:
                case CategoryType.Goal:
                case CategoryType.Debt:
                case CategoryType.DebtRecieveToken:
                    ImageCoin.SetImageResource(Resource.Drawable.coin_common_white);
                    break;
                case CategoryType.Exchange:
                    ImageCoin.SetImageResource(Resource.Drawable.ic_coins_change);
                    break;
            }
        }

        /// <summary>
        /// Follows Parent links upwards and returns the first BaseItemView. The result is cached,
        /// so later calls return it without walking again. Throws when no ancestor is a
        /// BaseItemView.
        /// </summary>
        public BaseItemView FindParentItemView()
        {
            if (_parent != null)
                return _parent;

            IViewParent parent = this.Parent;

            while (parent != null)
            {
                if (parent is BaseItemView)
                {
                    _parent = (BaseItemView)parent;
                    return _parent;
                }

                parent = parent.Parent;
            }

            throw new Exception("CoinView outside of ItemView");
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Children are measured with the incoming specs first. The coin then reports a fixed
            // CoinDiameter square, whatever size the parent offered.
            base.OnMeasure(widthMeasureSpec, heightMeasureSpec);

            var size = MultipleScreens.CoinDiameter;

            SetMeasuredDimension(size, size);
        }
    }
}
