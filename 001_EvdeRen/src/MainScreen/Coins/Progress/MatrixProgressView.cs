/*
 * Shows a category's progress as a coin image that fills from the bottom. SetCategory builds a
 * scale matrix that fits the coin drawable to the coin diameter, picks the image by category type
 * and expense color, and then sizes the image view to the spent fraction of the limit.
 * UpdateImageProgressLayout does the sizing and shifts a copy of the scale matrix upward so only
 * the bottom slice of the coin shows. SetCategory must run first, since the scale matrix is null
 * until then.
 */
using System;
using Android.Widget;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using EvdeRen.Data;
using EvdeRen.Droid;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;

namespace MainScreen.Coins.Progress
{

    public class MatrixProgressView : FrameLayout, ICoinProgressView
    {
        /// <summary>
        /// Holds only the scale. Each update copies it, so translations never build up across
        /// calls.
        /// </summary>
        private Matrix progressScaleMatrix;
        /// <summary>
        /// Upward shift in pixels from the last update, not a fraction. GetProgress returns this
        /// value.
        /// </summary>
        private float progressY;

        private ImageView ImageProgress;

        private ISettingsService settingsService;

        #region constructors

        /// <summary>
        /// Used when the runtime wraps an existing Java object. It skips Initialize, so the image
        /// view and the settings service stay unset.
        /// </summary>
        public MatrixProgressView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public MatrixProgressView(Context context) : base(context)
        {
            Initialize();
        }

        public MatrixProgressView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public MatrixProgressView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr)
        {
            Initialize();
        }

        public MatrixProgressView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes)
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
            ResolveDependencies();
            this.ImageProgress = new ImageView(this.Context);
            this.AddView(this.ImageProgress);
        }

        public RelativeLayout.LayoutParams GetLayoutParams()
        {
            var layoutParams = new RelativeLayout.LayoutParams(WindowManagerLayoutParams.WrapContent, WindowManagerLayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.AlignParentBottom);
            return layoutParams;
        }
        public string GetViewTagToPlaceUnder()
        {
            return "ImageIcon";
        }

        private void ResolveDependencies()
        {
            this.settingsService = IoCContainer.Container.Resolve<ISettingsService>();
        }

        public float GetProgress()
        {
            return this.progressY;
        }

        public Android.Views.View GetImageProgress()
        {
            return this.ImageProgress;
        }

        public Android.Views.View GetView()
        {
            return this;
        }

        public void SetCategory(Category category, ExpenseColor color)
        {
            this.ImageProgress.SetScaleType(ImageView.ScaleType.Matrix);

            var tempImageProgress = this.Context.Resources.GetDrawable(Resource.Drawable.talerok_resh);
            // The drawable is loaded only to read its width. With a coin diameter of 120 px and an
            // intrinsic width of 240, the ratio is 0.5.
            var scaleRatio = (float)MultipleScreens.CoinDiameter / tempImageProgress.IntrinsicWidth;

            this.progressScaleMatrix = new Matrix();
            this.progressScaleMatrix.SetScale(scaleRatio, scaleRatio);

            tempImageProgress.Dispose();

            // Resets the view to zero height before the image is chosen.
            this.UpdateImageProgressLayout(0);

            switch (category.CategoryType)
            {
                case CategoryType.Income:
                   this.ImageProgress.Visibility = ViewStates.Visible;
					this.ImageProgress.SetImageResource(Resource.Drawable.income_cursor_amount_image);
                    break;
                
                case CategoryType.Expense:
                    this.ImageProgress.Visibility = ViewStates.Visible;

                    // With colored expenses turned off, every expense uses the default coin image,
                    // whatever color was passed.
                    if(!this.settingsService.ColoredExpensesEnabled)
                    {
                        color = ExpenseColor.Default;
                    }

                    this.UpdateExpenseProgressColor(category, color);
                    break;

                // Goal leaves the visibility and the image as they were, and any other unlisted
                // type hides the view.
                case CategoryType.Goal:
                // there are no progress drawables for those categories at this time
                    break;
                
                default:
					this.ImageProgress.Visibility = ViewStates.Gone;
                    break;
            }

            // A zero limit shows a full coin instead of dividing by zero. Otherwise the ratio of
            // spent amount to limit is clamped in UpdateImageProgressLayout.
            if (category.PeriodizedLimitAmount != 0)
                this.UpdateImageProgressLayout((double)(category.Amount / category.PeriodizedLimitAmount));
            else
                this.UpdateImageProgressLayout(1.0);
        }

        private void UpdateImageProgressLayout(double height)
        {
            // Height is clamped to the range 0 to 1, so overspending shows a full coin and a
            // negative amount shows an empty one.
            if (height < 0)
            {
                height = 0;
            }

            if (height > 1)
            {
                height = 1;
            }

            // Example with a 120 px coin and height 0.25: the view is 30 px tall at the bottom,
            // the drawable is moved up 90 px so its bottom 30 px show, and progressY becomes 90.
            var layoutParams = new FrameLayout.LayoutParams(MultipleScreens.CoinDiameter, (int)(MultipleScreens.CoinDiameter * height), GravityFlags.Bottom);
            layoutParams.Gravity = GravityFlags.Bottom;
            this.ImageProgress.LayoutParameters = layoutParams;

            var progressMatrix = new Matrix(this.progressScaleMatrix);
            var translate = MultipleScreens.CoinDiameter * (1.0 - height);
            progressMatrix.PostTranslate(0, -(float)translate);
            this.ImageProgress.ImageMatrix = progressMatrix;

            this.progressY = (float)translate;
        }

        void UpdateExpenseProgressColor(Category category, ExpenseColor color)
        {
            // Non-expense categories keep their image. Default and GoalDefault use the plain coin,
            // Green and GoalGreen use the green cursor image, and any other color uses the yellow
            // one.
            if (category.CategoryType == CategoryType.Expense)
            {
                if (color == ExpenseColor.Default || color == ExpenseColor.GoalDefault)
                {
                    this.ImageProgress.SetImageResource(Resource.Drawable.talerok_resh);
                }
                else if (color == ExpenseColor.Green || color == ExpenseColor.GoalGreen)
                {
                    this.ImageProgress.SetImageResource(Resource.Drawable.expense_cursor_amount_image);
                }
                else
                {
                    this.ImageProgress.SetImageResource(Resource.Drawable.expense_cursor_amount_image_yellow);
                }
            }
        }
    }

}
