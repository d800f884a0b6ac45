/*
 * Resizes a TextView as a ValueAnimator runs: on each frame the animated value is read as a float
 * and set as the text size in dip units.
 */
using Android.Animation;
using Android.Util;
using Android.Widget;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens.Animators
{
	public class InfoTxtAnimatorListener : Java.Lang.Object, ValueAnimator.IAnimatorUpdateListener
	{
		public InfoTxtAnimatorListener(TextView text)
		{
			this.text = text;
		}

		public void OnAnimationUpdate(ValueAnimator animation)
		{
			var value = (float)animation.AnimatedValue;
			text.SetTextSize(ComplexUnitType.Dip, value);
		}

		readonly TextView text;
	}
}
