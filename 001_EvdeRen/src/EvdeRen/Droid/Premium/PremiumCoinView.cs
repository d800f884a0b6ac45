/*
 * Draws a category coin as three image layers of the same size, stacked at the centre of a
 * relative layout: coin, overlay and icon, added in that order so each later layer draws over the
 * earlier ones. The layers are built by Initialize from each context constructor, and SetCategory
 * makes the coin and overlay visible and replaces the icon with the category's own.
 * CustomImageView remembers the last visibility and image resource it was given and skips the base
 * call when the same value comes again, so repeated SetCategory calls with unchanged values do no
 * redundant work.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid.Premium
{
    public class PremiumCoinView : RelativeLayout
    {
        CustomImageView _imageCoin;
        CustomImageView _imageOverlay;
        CustomImageView _imageIcon;

        /// <summary>
        /// Wraps an existing native object and builds no child layers, so the image fields stay
        /// unset on this path.
        /// </summary>
        public PremiumCoinView(IntPtr dnu, Android.Runtime.JniHandleOwnership jho) :base(dnu, jho)
        {
        }

        public PremiumCoinView(Context context):base(context)
        {
            Initialize();
        }

        public PremiumCoinView(Context context, IAttributeSet attr):base(context, attr)
        {
            Initialize();
        }

        public PremiumCoinView(Context context, IAttributeSet attr, int defStyle) : base(context, attr, defStyle)
        {
            Initialize();            
        }

        void Initialize()
        {

            _imageCoin = new CustomImageView(Context);
            _imageCoin.SetImageResource(Resource.Drawable.dollar_coin);
            // Width and height both use the same coin diameter, and each layer gets its own params
            // object with a centre rule, so the layers overlap exactly.
            var layoutParams = new LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            layoutParams.AddRule(LayoutRules.CenterInParent);
            _imageCoin.LayoutParameters = layoutParams;
            AddView(_imageCoin);

            _imageOverlay = new CustomImageView(Context);
            _imageOverlay.SetImageResource(Resource.Drawable.overlay);
            var overlayLayoutParams = new LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            overlayLayoutParams.AddRule(LayoutRules.CenterInParent);
            _imageOverlay.LayoutParameters = overlayLayoutParams;
            AddView(_imageOverlay);

            _imageIcon = new CustomImageView(Context);
            // The icon set here is replaced by SetCategory with the category's own icon name and
            // type.
            _imageIcon.SetImageResource(Icons.GetIconResourceId("", CategoryType.Expense));
            var iconLayoutParams = new LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter);
            iconLayoutParams.AddRule(LayoutRules.CenterInParent);
            _imageIcon.LayoutParameters = iconLayoutParams;
            AddView(_imageIcon);
        }

        public void SetCategory(Category category)
        {
            _imageCoin.Visibility = ViewStates.Visible;
            _imageOverlay.Visibility = ViewStates.Visible;
            _imageIcon.SetImageResource(Icons.GetIconResourceId(category.Icon, category.CategoryType));
        }
    }

    class CustomImageView: ImageView{
        int _resId;
        /// <summary>
        /// Mirrors the last visibility given to the setter, so reads do not query the base view.
        /// </summary>
        ViewStates _visibility;

        public CustomImageView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        public CustomImageView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public CustomImageView(Context context) : base(context)
        {
            Init();
        }

        public CustomImageView(IntPtr i, Android.Runtime.JniHandleOwnership j) : base(i, j)
        {
            Init();
        }

        public override ViewStates Visibility
        {
            get
            {
                return _visibility;
            }
            set
            {
                // The base view is updated only on a real change.
                if(_visibility!=value)
                {
                    _visibility = value;
                    base.Visibility = value;
                }
            }
        }

        void Init()
        {
            // Seeded from the base view so that the first comparison in the setter matches the
            // view's actual state.
            _visibility = base.Visibility;
        }

        public override void SetImageResource(int resId)
        {
            // Only calls through this method update the cached id; an image set by any other means
            // is not tracked.
            if(_resId!=resId)
            {
                _resId = resId;
                base.SetImageResource(_resId);
            }
        }
    }
}
