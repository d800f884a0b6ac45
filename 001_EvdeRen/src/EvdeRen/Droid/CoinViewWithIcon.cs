/*
 * Adds a centred category icon above the coin image of BaseCoinView and keeps the Category last
 * set. SetCategory stores the category, swaps the icon drawable, and then has the coin image
 * created or updated.
 */
using System;

using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class CoinViewWithIcon : BaseCoinView
    {
        public ImageView ImageIcon { get; protected set; }
        public Category Category { get; protected set; }


        public CoinViewWithIcon(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public CoinViewWithIcon(Context context) : base(context)
        {
            Initialize();
        }

        public CoinViewWithIcon(Context context, IAttributeSet attr) : base(context, attr)
        {
            Initialize();
        }

        private void Initialize()
        {
            ImageIcon = new ImageView(Context);

            // Starts with the NotSpending icon until SetCategory supplies the real one.
            ImageIcon.SetImageResource(Icons.GetIconResourceId("", CategoryType.NotSpending));

            var iconSize = MultipleScreens.CoinIconDiameter(this.Resources);
            var layoutParams = new RelativeLayout.LayoutParams(
                                     iconSize,
                                     iconSize);

            ImageIcon.SetScaleType(ImageView.ScaleType.CenterInside);

            layoutParams.AddRule(LayoutRules.CenterInParent);
            ImageIcon.LayoutParameters = layoutParams;
            // The tag lets this child be found with FindViewWithTag, which CoinView relies on when
            // it places its progress view under a tagged child.
            ImageIcon.Tag = "ImageIcon";

            AddView(ImageIcon);
        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var size = MultipleScreens.CoinDiameter;

            SetMeasuredDimension(size, size);

            // The raw size is passed as both specs to BaseCoinView.OnMeasure. That method ends by
            // setting the CoinDiameter square again, so the final size is the same either way.
            base.OnMeasure(size, size);
        }

        public virtual void SetCategory(Category category, ExpenseColor color, bool fromMainScreen = false)
        {
            Category = category;

            ImageIcon.SetImageResource(Icons.GetIconResourceId(category.Icon, category.CategoryType));
            SetImageCoinResource(category.CategoryType, fromMainScreen);
        }

    }
}
