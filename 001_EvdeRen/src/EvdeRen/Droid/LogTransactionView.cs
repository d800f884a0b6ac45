/*
 * A tutorial overlay that hosts a FogView, a hint text, a done button and a looping coin
 * animation. Callers set durations, then positions, which also builds the animations, and then
 * call ShowContent. The fog's hole shrinks from the farthest corner distance down to its radius.
 * When that finishes, the text slides in from the right, the button rises from the bottom, and
 * once the text has arrived the coin starts dropping repeatedly. Touches either close the overlay
 * through the hole or are consumed.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Graphics;
using Android.Animation;
using Android.Widget;
using EvdeRen.Logic;
using Android.Views.Animations;
using Android.Views;

namespace EvdeRen.Droid
{
	public class LogTransactionView : RelativeLayout
	{
		private FogView _fogView;
		private TextView _text;
		private PointF _textPosition;
		private ObjectAnimator _textAnimation;
		private ValueAnimator _fogViewAnimation;
		private ObjectAnimator _doneBtnAnimation;
		private ObjectAnimator _coinAnimation;
		private Button _doneBtn;
		private float _circleXc, _circleYc;
		private float _coinX, _startCoinY, _endCoinY;
		private CoinAnimationView _coinView;
		private int _fogAppearanceDuration, _textAppearanceDuration, _doneBtnAppearanceDuration;

		public event Action DoneBtnClick = () => { };

		public event Action HoleClick = () => { };

		public LogTransactionView (Context context) : base (context)
		{
			Initialize ();
		}

		public LogTransactionView (Context context, IAttributeSet attrs) : base (context, attrs)
		{
			Initialize ();
		}

		public LogTransactionView (Context context, IAttributeSet attrs, int defStyle) :
			base (context, attrs, defStyle)
		{
			Initialize ();
		}

		/// <summary>
		/// Durations are read only when SetupAnimations runs, so this must come before
		/// SetupPositions to have any effect.
		/// </summary>
		public void SetupAnimationParams (int fogAppearanceDuration, int textAppearanceDuration, 
		                                  int doneBtnAppearanceDuration)
		{
			_fogAppearanceDuration = fogAppearanceDuration;
			_textAppearanceDuration = textAppearanceDuration;
			_doneBtnAppearanceDuration = doneBtnAppearanceDuration;
		}

		/// <summary>
		/// Builds all animations from these values, so it must run before ShowContent, which
		/// otherwise starts a null animator.
		/// </summary>
		public void SetupPositions (float circleXc, float circleYc, float circleRadius, 
		                            float coinX, float startCoinY, float endCoinY, float textY)
		{
			_circleXc = circleXc;
			_circleYc = circleYc;
			_coinX = coinX;
			_startCoinY = startCoinY;
			_endCoinY = endCoinY;
			_fogView.Setup (_circleXc, _circleYc, circleRadius);
			_textPosition = new PointF (0, textY);
			SetupAnimations ();
		}

		public void SetupText (string hintText, string doneBtnText)
		{
			_text.Text = hintText;
			_doneBtn.Text = doneBtnText;
		}

		void Initialize ()
		{
			// Default durations in milliseconds, used when SetupAnimationParams is never called.
			_fogAppearanceDuration = 800;
			_textAppearanceDuration = 500;
			_doneBtnAppearanceDuration = 300;

			_fogView = new FogView (Context);
			var fogLayoutParams = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.MatchParent);
			_fogView.LayoutParameters = fogLayoutParams;
			AddView (_fogView);

			_text = new TextView (Context);
			_text.SetTextSize (ComplexUnitType.Dip, MultipleScreens.LogTransactionHintTextSize (Resources));
			_text.Typeface = TypeFaces.GetTypeFace (Context, "Comfortaa-Regular.ttf");
			_text.SetTextColor (Color.White);
			_text.SetMaxLines (2);
			_text.Gravity = GravityFlags.CenterHorizontal;
			var textLayoutParams = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent);
			textLayoutParams.AddRule (LayoutRules.AlignParentBottom);
			textLayoutParams.AddRule (LayoutRules.CenterHorizontal);
			_text.LayoutParameters = textLayoutParams;
			AddView (_text);
			// Text and button start hidden and are revealed only after the fog animation ends.
			_text.Visibility = ViewStates.Gone;

			_doneBtn = new Button (Context);
			var doneBtnLayoutParams = new RelativeLayout.LayoutParams (LayoutParams.MatchParent, LayoutParams.WrapContent);
			doneBtnLayoutParams.AddRule (LayoutRules.AlignParentBottom);
			_doneBtn.LayoutParameters = doneBtnLayoutParams;
			_doneBtn.SetBackgroundResource (Resource.Drawable.button);
			_doneBtn.SetTextColor (Color.White);
			_doneBtn.SetAllCaps (true);
			// Hides the whole overlay before raising DoneBtnClick.
			_doneBtn.Click += (sender, e) => {
				Visibility = ViewStates.Gone;
				DoneBtnClick ();
			};
			_doneBtn.Visibility = ViewStates.Gone;
			AddView (_doneBtn);

			_coinView = new CoinAnimationView (Context);
			_coinView.LayoutParameters = new RelativeLayout.LayoutParams (LayoutParams.WrapContent, 
				LayoutParams.WrapContent);
			AddView (_coinView);
		}

		protected override void OnMeasure (int widthMeasureSpec, int heightMeasureSpec)
		{
			base.OnMeasure (widthMeasureSpec, heightMeasureSpec);
			MeasureChild (_fogView, widthMeasureSpec, heightMeasureSpec);
			MeasureChild (_text, widthMeasureSpec, heightMeasureSpec);
			MeasureChild (_doneBtn, widthMeasureSpec, heightMeasureSpec);
			MeasureChild (_coinView, widthMeasureSpec, heightMeasureSpec);
		}

		protected override void OnLayout (bool changed, int l, int t, int r, int b)
		{
			// The fog is placed at the top-left and keeps its measured size; text and coin go to
			// the positions from SetupPositions rather than the rule-based layout params.
			_fogView.Layout (0, 0, _fogView.MeasuredWidth, _fogView.MeasuredHeight);
			_text.Layout (0, (int)_textPosition.Y, MeasuredWidth, (int)_textPosition.Y + _text.MeasuredHeight);
			// Pinned to the bottom edge: top is the full height minus the button's own height.
			_doneBtn.Layout (0, MeasuredHeight - _doneBtn.MeasuredHeight, MeasuredWidth, MeasuredHeight);
			_coinView.Layout ((int)_coinX, (int)_startCoinY,
                (int)_coinX + _coinView.MeasuredWidth, (int)_startCoinY + _coinView.MeasuredHeight);
		}
			
		void SetupAnimations ()
		{
			_textAnimation = ObjectAnimator.OfFloat (_text, "x", Resources.DisplayMetrics.WidthPixels, 0);
			_textAnimation.SetInterpolator (new AccelerateInterpolator ());
			_textAnimation.SetDuration (_textAppearanceDuration);
			// A new coin animator is created each time the text animation ends, replacing the
			// field.
			_textAnimation.AnimationEnd += (o, e) => {
				_coinView.Visibility = ViewStates.Visible;
				_coinAnimation = ObjectAnimator.OfFloat (_coinView, "y", _startCoinY, 
                    _endCoinY);
                // Each run resets the coin to its start point and fades it in over 50 ms.
                _coinAnimation.AnimationStart += (obj, ev) => {
                    _coinView.SetX(_coinX);
                    _coinView.SetY(_startCoinY);
                    var alphaAnimation = ObjectAnimator.OfFloat(_coinView, "alpha", 0f, 1f);
                    alphaAnimation.SetDuration(50);
                    alphaAnimation.Start();
                };
                // After the drop, the coin fades out over 500 ms and then the drop restarts, so
                // the coin keeps cycling with no stop in this class.
                _coinAnimation.AnimationEnd += (obj, ev) => {
                    var alphaAnimation = ObjectAnimator.OfFloat(_coinView, "alpha", 1f, 0f);
                    alphaAnimation.SetDuration(500);
                    alphaAnimation.Start();
                    alphaAnimation.AnimationEnd += (object obje, EventArgs eve) => {
                        _coinAnimation.Start();
                    };
                };
                _coinAnimation.SetDuration(1000);
				_coinAnimation.Start ();
			};

			// The start value is the FogView's largest corner distance at setup time, and the end
			// is the radius given to Setup; every frame pushes the current value into the fog,
			// which redraws.
			_fogViewAnimation = ValueAnimator.OfFloat (_fogView.MaxDistanceToCorner(), _fogView.Radius);
            _fogViewAnimation.SetInterpolator (new AccelerateInterpolator ());
			_fogViewAnimation.Update += (sender, e) => {
				_fogView.UpdateRadius ((float)(float)e.Animation.AnimatedValue);
			};
			_fogViewAnimation.SetDuration (_fogAppearanceDuration);
			_fogViewAnimation.AnimationEnd += (sender, e) => {
				_text.Visibility = ViewStates.Visible;
				_textAnimation.Start ();

				_doneBtn.Visibility = ViewStates.Visible;
				// Slides from just below the bottom edge up to its laid-out position.
				_doneBtnAnimation = ObjectAnimator.OfFloat (_doneBtn, "y", MeasuredHeight, 
					MeasuredHeight - _doneBtn.MeasuredHeight);
				_doneBtnAnimation.SetDuration (_doneBtnAppearanceDuration);
				_doneBtnAnimation.Start ();
			};
		}

		public void ShowContent ()
		{
			_fogViewAnimation.Start ();
		}

		/// <summary>
		/// Any touch marks the expense tutorial as shown. A touch inside the hole hides the
		/// overlay, raises HoleClick and returns false, reporting the event as unhandled; any other
		/// touch returns true and is consumed by the overlay.
		/// </summary>
		public override bool OnTouchEvent (MotionEvent e)
		{
			EvdeRen.Logic.IoCContainer.Container.Resolve<ISettingsService> ().LogExpenseTutorialShown = true;
			if (_fogView.IsTouchInsideHole (e)) {
				Visibility = ViewStates.Gone;
				HoleClick ();
				return false;
			}
			return true;
		}
	}


}
