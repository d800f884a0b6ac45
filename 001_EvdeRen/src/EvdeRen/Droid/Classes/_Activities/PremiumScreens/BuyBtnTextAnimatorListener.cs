/*
 * Applies each frame of a ValueAnimator to a button's text size, read as density-independent
 * pixels.
 */
namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    using Android.Animation;
    using Android.Util;
    using Android.Widget;
    using Java.Lang;

    public class BuyBtnTextAnimatorListener : Object, ValueAnimator.IAnimatorUpdateListener
    {
        private readonly Button btn;

        public BuyBtnTextAnimatorListener(Button btn)
        {
            this.btn = btn;
        }

        public void OnAnimationUpdate(ValueAnimator animation)
        {
            // The cast expects the animator to produce float values, for example one built with
            // ofFloat; integer frames would not convert.
            var value = (float)animation.AnimatedValue;
            btn.SetTextSize(ComplexUnitType.Dip, value);
        }
    }
}
