/*
 * Decides whether an activity's OnResume means the whole app came back to the foreground, by
 * comparing the resumed activity's type with the type resumed before it.
 */
using System;

namespace EvdeRen.Droid
{
    public class ApplicationResume
    {
        private bool _nextOnResumeIsNotApplicationResumeAnyway;
        private Type _prevResumedActivity;

        public bool IsThisOnResumeApplicationOnResume(Android.App.Activity activity)
        {
            // The passcode screen never counts but is still recorded, so the screen resumed right
            // after it also returns false.
            if (activity.GetType() == typeof(PasscodeActivity))
            {
                _prevResumedActivity = activity.GetType();
                return false;
            }

            // Moving from screen A to screen B gives false. Returning from the background to B
            // after B was last resumed gives true, because the type matches.
            var isApplicationResume = _prevResumedActivity == null || _prevResumedActivity.Equals(activity.GetType());

            _prevResumedActivity = activity.GetType();

            if (_nextOnResumeIsNotApplicationResumeAnyway)
            {
                _nextOnResumeIsNotApplicationResumeAnyway = false;
                isApplicationResume = false;
            }
            return isApplicationResume;
        }

        public void ForceNextOnResumeIsNotApplicationResume()
        {
            _nextOnResumeIsNotApplicationResumeAnyway = true;
        }

        public void ForceNextOnResumeIsApplicationResume()
        {
            _prevResumedActivity = null;
            _nextOnResumeIsNotApplicationResumeAnyway = false;
        }

    }
}
