/*
 * Shows an "add new" tile in a category strip: a coin image with a caption chosen by category
 * type, plus a lock icon when adding is blocked. SetType sets the caption and the stored type, and
 * UpdateLockIconVisibility shows or hides the lock. A short tap opens either the category editor
 * or the premium screen. Both the lock and the tap decide through CanAddCategory, which reads the
 * license and the per-type category limit from the IoC container.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid.Helpers
{
    public class AddNewItemView : ItemView
    {
        /// <summary>
        /// Starts as Expense so the constructor's SetType call gives the tile a caption before any
        /// caller sets a type.
        /// </summary>
        private CategoryType _type = CategoryType.Expense;
        private TextView _title;
        private ImageView _coin;
        private ImageView _lockIcon;
        /// <summary>
        /// Time of the last Down event; OnTouchEvent compares the Up time against it to tell a tap
        /// from a hold.
        /// </summary>
        private DateTime _downTime;

        public AddNewItemView(Context context) : base(context)
        {
            LayoutParameters = new LinearLayout.LayoutParams(MultipleScreens.ItemWidth, ViewGroup.LayoutParams.MatchParent);

            var content = new LinearLayout(context) { Orientation = Orientation.Vertical };
            content.LayoutParameters = new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
            _coin = new ImageView(context);
            _coin.SetImageResource(Resource.Drawable.coin_holder_standard);
            _coin.LayoutParameters = new LinearLayout.LayoutParams(MultipleScreens.CoinDiameter, MultipleScreens.CoinDiameter) { Gravity = GravityFlags.CenterHorizontal };
            _title = new TextView(context) { Gravity = GravityFlags.CenterHorizontal };
            content.AddView(_coin);
            content.AddView(_title);
            AddView(content);
            SetType(_type);
        }

        public void SetType(CategoryType type)
        {
            _type = type;
            switch (type)
            {
                case CategoryType.Income:
                    _title.Text = Text.Current.AddNewIncome;
                    break;
                case CategoryType.Account:
                case CategoryType.AccountFrom:
                    _title.Text = Text.Current.AddNewAccount;
                    break;
                default:
                    _title.Text = Text.Current.AddNewExpense;
                    break;
            }
        }

        private bool CanAddCategory()
        {
            // Only income and expense categories are limited, so accounts and every other type can
            // always be added. For those two, a license alone is enough; without one, the limit
            // object for the type decides.
            if (_type != CategoryType.Income && _type != CategoryType.Expense)
            {
                return true;
            }
            return IoCContainer.Container.Resolve<ILicenseManager>().HasLicense
                || IoCContainer.Container.Resolve<ICategoryLimitsFactory>().FromType(_type).CanAddCategory();
        }

        public void UpdateLockIconVisibility()
        {
            if (CanAddCategory())
            {
                if (_lockIcon != null)
                {
                    _lockIcon.Visibility = ViewStates.Invisible;
                }
                _title.Alpha = 1;
                return;
            }

            // The lock icon is created and added on the first blocked state and only toggled
            // afterwards, so repeated calls never add a second icon.
            if (_lockIcon == null)
            {
                _lockIcon = CreateLockIcon(_lockIcon);
                AddView(_lockIcon);
            }
            _lockIcon.Visibility = ViewStates.Visible;
            _title.Alpha = 0.5f;
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            if (EditMode || !IsActive)
            {
                return false;
            }
            if (e.Action == MotionEventActions.Down)
            {
                // Returning true on Down claims the gesture, so the matching Up event is delivered
                // to this view.
                _downTime = DateTime.Now;
                return true;
            }
            // A tap is an Up within 300 ms of the Down. For example, Down at 0 ms and Up at 250 ms
            // opens the screen, while Up at 400 ms is ignored.
            if (e.Action == MotionEventActions.Up && (DateTime.Now - _downTime).TotalMilliseconds < 300)
            {
                OnClick();
                return true;
            }
            return false;
        }

        private void OnClick()
        {
            Intent intent;
            if (CanAddCategory())
            {
                intent = new Intent(Context, typeof(EditCategoryActivity));
                // The type travels as an int extra, so the receiving activity must cast it back to
                // CategoryType.
                intent.PutExtra("EditCategoryExtra_CategoryType", (int)_type);
            }
            else
            {
                intent = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>().Create(Context, EvdeRen.Premium.PremiumFromScreenEnum.Categories);
            }
            Context.StartActivity(intent);
        }
    }
}
