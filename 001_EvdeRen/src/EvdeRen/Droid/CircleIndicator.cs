/*
 * Draws page dots for a ViewPager in two styles and supplies an interpolator that plays an
 * animator backwards. CircleIndicator keeps one dot per page in a centered row and, on each
 * selection, swaps drawables and animators between the old dot and the new one.
 * CircleIndicatorHeap places dots at absolute X positions around a fixed center and shifts its
 * child list on each page change. Both need SetViewPager before any selection callback, since
 * OnPageSelected reads the stored pager.
 */
namespace EvdeRen.Droid
{
    using System;

    using Android.Animation;
    using Android.Content;
    using Android.Content.Res;
    using Android.OS;
    using Android.Runtime;
    using Android.Util;
    using AndroidX.ViewPager.Widget;

    using Android.Views;
    using Android.Views.Animations;
    using Android.Widget;


    public class CircleIndicator : LinearLayout, ViewPager.IOnPageChangeListener
    {
        private const int DefaultWidth = 5;

        private ViewPager _viewPager;

        private Animator _animationIn;

        private Animator _animationOut;

        private int _currentPosition;

        /// <summary>
        /// 0 means there is no separate reverse animator; the in-animation is then the out-animator
        /// resource played through ReverseInterpolator.
        /// </summary>
        private int _animatorReverseResId;

        /// <summary>
        /// -1 marks a size not chosen yet; CheckIndicatorConfiguration replaces any negative width,
        /// height or margin with 5 dp converted to pixels.
        /// </summary>
        private int _indicatorHeight = -1;

        private int _indicatorWidth = -1;

        private int _indicatorMargin = -1;

        private int _indicatorBackgroundResourceId = Resource.Drawable.circle_indicator_selected;

        private int _unselectedIndicatorBackgroundResourceId = Resource.Drawable.circle_indicator_unselected;

        private int _animatorResId = Resource.Animator.scale_with_alpha;

        /// <summary>
        /// Used when the runtime wraps an existing Java instance; Initialize does not run here, so
        /// no defaults or animators are set up on this path.
        /// </summary>
        public CircleIndicator(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public CircleIndicator(Context context)
            : base(context)
        {
            Initialize();
        }

        public CircleIndicator(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public CircleIndicator(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Runs from each context constructor: sets a horizontal, centered row, resolves sizes and
        /// animators, then puts the view on a hardware layer.
        /// </summary>
        private void Initialize()
        {
            this.Orientation = Orientation.Horizontal;
            this.SetGravity(GravityFlags.Center);
            CheckIndicatorConfiguration();
            SetLayerType(LayerType.Hardware, null);
        }

        public void ConfigureAnimator(int width, int height, int margin)
        {
            // Passes 0 as the reverse animator, so the in-animation becomes scale_with_alpha
            // played backwards.
            this.ConfigureAnimator(width, height, margin, Resource.Drawable.circle_indicator_selected, Resource.Drawable.circle_indicator_selected, Resource.Animator.scale_with_alpha, 0);
        }

        public void ConfigureAnimator(int width, int height, int margin, int unselectedBackgroundResourceId, int backgroundResourceId, int animatorId, int animatorReverseId)
        {
            this._indicatorWidth = width;
            this._indicatorHeight = height;
            this._indicatorMargin = margin;
            this._unselectedIndicatorBackgroundResourceId = unselectedBackgroundResourceId;
            this._indicatorBackgroundResourceId = backgroundResourceId;
            this._animatorResId = animatorId;
            this._animatorReverseResId = animatorReverseId;
            // Reapplies the fallbacks and reloads both animators; dots that already exist keep
            // their old size until SetViewPager rebuilds them.
            CheckIndicatorConfiguration();
        }

        private void CheckIndicatorConfiguration()
        {
            // E.g. at density 2.0, 5 dp becomes (int)(10 + 0.5) = 10 pixels.
            this._indicatorWidth = (this._indicatorWidth < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorWidth;
            this._indicatorHeight = (this._indicatorHeight < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorHeight;
            this._indicatorMargin = (this._indicatorMargin < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorMargin;

            this._animatorResId = (this._animatorResId == 0) ? Resource.Animator.scale_with_alpha : this._animatorResId;

            this._animationOut = AnimatorInflater.LoadAnimator(Context, this._animatorResId);
            if (this._animatorReverseResId == 0)
            {
                this._animationIn = AnimatorInflater.LoadAnimator(Context, this._animatorResId);
                this._animationIn.SetInterpolator(new ReverseInterpolator());
            }
            else
            {
                this._animationIn = AnimatorInflater.LoadAnimator(Context, this._animatorReverseResId);
            }

            this._indicatorBackgroundResourceId = (this._indicatorBackgroundResourceId == 0)
                                                      ? Resource.Drawable.circle_indicator_selected
                                                      : this._indicatorBackgroundResourceId;
            // An unset unselected drawable falls back to the selected one, so both states then
            // look the same.
            this._unselectedIndicatorBackgroundResourceId = (this._unselectedIndicatorBackgroundResourceId == 0) ? this._indicatorBackgroundResourceId : this
                                                                ._unselectedIndicatorBackgroundResourceId;
        }

        /// <summary>
        /// The dots are built for the pager's current item first. The listener is removed before it
        /// is added, so repeated calls do not register it twice. The closing OnPageSelected applies
        /// the selected state.
        /// </summary>
        public void SetViewPager(ViewPager viewPager)
        {
            this._viewPager = viewPager;
            this._currentPosition = viewPager.CurrentItem;
            CreateIndicators(viewPager);
            viewPager.RemoveOnPageChangeListener(this);
            viewPager.AddOnPageChangeListener(this);
            this.OnPageSelected(this._currentPosition);
        }

        #region IOnPageChangeListener

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        /// <summary>
        /// Returns early for a missing or empty adapter. The child count must still match the page
        /// count, because GetChildAt returns null for an index with no dot.
        /// </summary>
        public void OnPageSelected(int position)
        {
            if (this._viewPager.Adapter == null || this._viewPager.Adapter.Count <= 0)
            {
                return;
            }

            // Each animator is shared between dots, so a running one is ended before it is
            // retargeted.
            if (this._animationIn.IsRunning)
            {
                this._animationIn.End();
            }

            if (this._animationOut.IsRunning)
            {
                this._animationOut.End();
            }

            // When position equals _currentPosition, this dot is reset here and then re-selected
            // below, ending with the selected drawable.
            var currentIndicator = this.GetChildAt(this._currentPosition);
            currentIndicator.SetBackgroundResource(this._unselectedIndicatorBackgroundResourceId);
            this._animationIn.SetTarget(currentIndicator);
            this._animationIn.Start();

            var selectedIndicator = this.GetChildAt(position);
            selectedIndicator.SetBackgroundResource(this._indicatorBackgroundResourceId);
            this._animationOut.SetTarget(selectedIndicator);
            this._animationOut.Start();

            this._currentPosition = position;
        }

        #endregion

        /// <summary>
        /// Rebuilds the row from scratch: the dot at _currentPosition gets the selected drawable
        /// and the out-animator, and every other dot gets the unselected pair. A null adapter or
        /// zero pages leaves the row empty.
        /// </summary>
        private void CreateIndicators(ViewPager viewPager)
        {
            this.RemoveAllViews();
            if (viewPager.Adapter == null)
            {
                return;
            }

            var count = viewPager.Adapter.Count;
            if (count <= 0)
            {
                return;
            }

            for (var i = 0; i < count; i++)
            {
                if (i == this._currentPosition)
                {
                    AddIndicator(this._indicatorBackgroundResourceId, this._animationOut);
                }
                else
                {
                    AddIndicator(this._unselectedIndicatorBackgroundResourceId, this._animationIn);
                }
            }
        }

        /// <summary>
        /// The animators are shared, so each call ends the previous run first. Earlier dots jump to
        /// the animator's final values, and only the last dot it was given keeps animating.
        /// </summary>
        private void AddIndicator(int backgroundDrawableResId, Animator animator)
        {
            if (animator.IsRunning)
            {
                animator.End();
            }

            var indicator = new View(Context);
            indicator.SetBackgroundResource(backgroundDrawableResId);
            var lParams = new LayoutParams(this._indicatorWidth, this._indicatorHeight);
            lParams.LeftMargin = this._indicatorMargin;
            lParams.RightMargin = this._indicatorMargin;
            indicator.LayoutParameters = lParams;
            this.AddView(indicator);
            animator.SetTarget(indicator);
            animator.Start();
        }

        /// <summary>
        /// Adds 0.5 before truncating, which rounds to the nearest pixel: 5 dp at density 1.5 gives
        /// (int)(7.5 + 0.5) = 8.
        /// </summary>
        private int Dip2Px(int dp)
        {
            var density = Resources.DisplayMetrics.Density;
            return (int)((dp * density) + 0.5f);
        }
    }

    public class CircleIndicatorHeap : RelativeLayout, ViewPager.IOnPageChangeListener
    {
        private const int DefaultWidth = 5;

        private ViewPager _viewPager;

        private int _currentPosition;

        private Animator _animationOut;

        private int _animatorResId;

        private float _centerX;

        private int _itemsCount;

        /// <summary>
        /// Starts as _itemsCount - 1 - _currentPosition, the number of slots to the right of
        /// center, and changes by one on each page change; MoveIndicator uses it to place the dot
        /// it inserts.
        /// </summary>
        private int _currentOffset;

        private int _indicatorHeight = -1;

        private int _indicatorWidth = -1;

        private int _indicatorMargin = -1;

        public CircleIndicatorHeap(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public CircleIndicatorHeap(Context context)
            : base(context)
        {
            Initialize();
        }

        public CircleIndicatorHeap(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        public CircleIndicatorHeap(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        void Initialize()
        {
            this.SetBackgroundColor(this.Resources.GetColor(Resource.Color.blue_main_background));
            CheckIndicatorConfiguration();
            this.SetGravity(GravityFlags.CenterVertical);
            // Screen X of the selected dot, e.g. 1080 px wide at density 3.0 gives 540 - 15 = 525.
            this._centerX = (this.Resources.DisplayMetrics.WidthPixels / 2) - this.Dip2Px(5);
        }

        public void ConfigureAnimator(int width, int height, int margin)
        {
            this._indicatorWidth = width;
            this._indicatorHeight = height;
            this._indicatorMargin = margin;
            CheckIndicatorConfiguration();
        }

        void CheckIndicatorConfiguration()
        {
            this._indicatorWidth = (this._indicatorWidth < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorWidth;
            this._indicatorHeight = (this._indicatorHeight < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorHeight;
            this._indicatorMargin = (this._indicatorMargin < 0) ? this.Dip2Px(DefaultWidth) : this._indicatorMargin;
            // _animatorResId is assigned only here, so this always loads scale_with_alpha.
            this._animatorResId = (this._animatorResId == 0) ? Resource.Animator.scale_with_alpha : this
                                     ._animatorResId;
            this._animationOut = AnimatorInflater.LoadAnimator(Context, this._animatorResId);
        }

        /// <summary>
        /// Works like CircleIndicator.SetViewPager, but also seeds _currentOffset after the dots
        /// are placed and before the first selection.
        /// </summary>
        public void SetViewPager(ViewPager viewPager)
        {
            this._viewPager = viewPager;
            this._currentPosition = viewPager.CurrentItem;
            CreateIndicators(viewPager);
            viewPager.RemoveOnPageChangeListener(this);
            viewPager.AddOnPageChangeListener(this);
            this._currentOffset = this._itemsCount - 1 - this._currentPosition;
            this.OnPageSelected(this._currentPosition);
        }

        #region IOnPageChangeListener

        public void OnPageScrollStateChanged(int state)
        {
        }

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
        {
        }

        public void OnPageSelected(int position)
        {
            if (this._viewPager.Adapter == null || this._viewPager.Adapter.Count <= 0)
            {
                return;
            }

            // For the same position only the center dot is re-animated. Otherwise the children are
            // shifted first so that AnimateCenter's GetChildAt(position) lands on the centered
            // dot.
            if (this._currentPosition == position)
            {
                AnimateCenter(position);
            }
            else
            {
                MoveIndicator(position);
                AnimateCenter(position);
            }

            this._currentPosition = position;
        }

        #endregion

        /// <summary>
        /// Marks and animates the child at position. It resets no other dot, and it relies on
        /// MoveIndicator's index shift to make this the centered one.
        /// </summary>
        void AnimateCenter(int position)
        {
            var indicator = this.GetChildAt(position);
            indicator.SetBackgroundResource(Resource.Drawable.circle_indicator_selected);
            this._animationOut.SetTarget(indicator);
            this._animationOut.Start();
        }

        /// <summary>
        /// Adds one dot per page, each inserted at its own index; a null adapter or zero pages adds
        /// none.
        /// </summary>
        void CreateIndicators(ViewPager viewPager)
        {
            this.RemoveAllViews();
            if (viewPager.Adapter == null)
            {
                return;
            }

            this._itemsCount = viewPager.Adapter.Count;
            if (this._itemsCount <= 0)
            {
                return;
            }

            for (var i = 0; i < this._itemsCount - 1; i++)
            {
                AddIndicator(i);
            }

            AddIndicator(this._itemsCount - 1);
        }

        void AddIndicator(int indicatorPosition)
        {
            var indicator = this.CreateIndicator();
            var offset = (this._indicatorWidth + (2 * this._indicatorMargin));
            // Reduces to _centerX + slot * (indicatorPosition - _currentPosition): with 5 pages,
            // current page 2 and a 20 px slot, dot 0 sits at _centerX - 40 and dot 2 at _centerX.
            indicator.SetX(this._centerX + (offset * (this._itemsCount - 1 - this._currentPosition)) - (offset * (this._itemsCount - indicatorPosition - 1)));
            AddView(indicator, indicatorPosition);
        }

        private View CreateIndicator()
        {
            var indicator = new View(this.Context);
            indicator.SetBackgroundResource(Resource.Drawable.circle_indicator_unselected);
            var lTexts = new LinearLayout.LayoutParams(this._indicatorWidth, this._indicatorHeight);
            lTexts.LeftMargin = this._indicatorMargin;
            lTexts.RightMargin = this._indicatorMargin;
            indicator.LayoutParameters = lTexts;
            return indicator;
        }

        /// <summary>
        /// Handles a one-page move. Removing a dot at one end and inserting a fresh one at the
        /// other shifts every child index by one while leaving the dots where they are. E.g. moving
        /// from page 2 to 3 of 5 removes child 4 and inserts a new child 0, so the old center child
        /// 2 becomes child 3.
        /// </summary>
        void MoveIndicator(int newPosition)
        {
            bool moveToRight;
            if (newPosition > this._currentPosition)
            {
                this._currentOffset--;
                moveToRight = false;
            }
            else
            {
                this._currentOffset++;
                moveToRight = true;
            }

            var indicator = this.CreateIndicator();
            if (moveToRight)
            {
                this.RemoveViewAt(0);
                this.AddView(indicator, this._itemsCount - 1);
                // With slot s, moving from page 2 to 1 of 5 raises _currentOffset from 2 to 3, so
                // the new dot lands at _centerX + 3s, one slot right of the old rightmost dot.
                indicator.SetX(this._centerX + ((this._indicatorWidth + (2 * this._indicatorMargin)) * this._currentOffset));
            }
            else
            {
                this.RemoveViewAt(this._itemsCount - 1);
                this.AddView(indicator, 0);
                // Moving from page 2 to 3 of 5 drops _currentOffset from 2 to 1, so the new dot
                // lands at _centerX + s * (1 - 4) = _centerX - 3s, one slot left of the old
                // leftmost dot.
                indicator.SetX(this._centerX + ((this._indicatorWidth + (2 * this._indicatorMargin)) * (this._currentOffset - (this._itemsCount - 1))));
            }

            indicator.SetBackgroundResource(Resource.Drawable.circle_indicator_unselected);
        }

        private int Dip2Px(int dp)
        {
            var density = this.Resources.DisplayMetrics.Density;
            return (int)((dp * density) + 0.5f);
        }
    }

    /// <summary>
    /// Maps input t to |1 - t|, so 0 gives 1, 0.25 gives 0.75 and 1 gives 0. An animator using it
    /// runs from its end values back to its start; CircleIndicator uses it for the in-animation
    /// when no reverse resource is given.
    /// </summary>
    public class ReverseInterpolator : Java.Lang.Object, IInterpolator
    {
        #region IInterpolator

        public float GetInterpolation(float input)
        {
            return System.Math.Abs(1.0f - input);
        }

        #endregion
    }
}
