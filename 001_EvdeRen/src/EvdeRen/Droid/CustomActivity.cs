/*
 * Base activity shared by the app's screens. It turns activity results into one-shot callbacks
 * keyed by generated request codes. It subscribes to passcode and budget events only between
 * OnResume and OnPause. It also triggers the application restore step when a resume is judged to
 * be the whole app returning. Helpers cover the status bar colour, background work behind a
 * progress dialog and error alerts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using AndroidX.AppCompat.App;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Budgeting;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid
{
    public class CustomActivity : AppCompatActivity
    {
        public delegate void ActivityResultCallback(Result resultCode, Intent data);

        /// <summary>
        /// Generated request codes start here and count up, one per StartForResult call.
        /// </summary>
        private const int FirstCallbackRequestCode = 30000;

        private readonly Dictionary<int, ActivityResultCallback> _resultCallbacks = new Dictionary<int, ActivityResultCallback>();
        private int _nextRequestCode = FirstCallbackRequestCode;

        protected bool resumeFromGooglePlay;

        public void StartForResult(Intent intent, ActivityResultCallback callback)
        {
            var requestCode = _nextRequestCode++;
            // Example: the first call on an activity uses 30000, the next 30001.
            _resultCallbacks[requestCode] = callback;
            StartActivityForResult(intent, requestCode);
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (_resultCallbacks.TryGetValue(requestCode, out var callback))
            {
                // Removed before invoking, so each callback runs at most once; codes not in the
                // map reach only the base class.
                _resultCallbacks.Remove(requestCode);
                callback?.Invoke(resultCode, data);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            var applicationController = IoCContainer.Container.Resolve<IApplicationController>();
            // Subscribed on resume and removed on pause, so only the foreground activity reacts to
            // these events.
            applicationController.ShowPasscodeRequest += OnShowPasscodeRequest;
            IoCContainer.Container.Resolve<IBudgetController>().BudgetUpdated += OnBudgetUpdated;
            IoCContainer.Container.Resolve<IAppBackgroundDetector>().OnResume();

            var isApplicationResume = CKApp.App.ApplicationResume.IsThisOnResumeApplicationOnResume(this);
            // Restore runs only when this resume is the app coming back and not a return from
            // Google Play; the flag resets on every resume.
            if (isApplicationResume && !resumeFromGooglePlay)
            {
                applicationController.AppRestore();
            }
            resumeFromGooglePlay = false;
        }

        protected override void OnPause()
        {
            base.OnPause();

            IoCContainer.Container.Resolve<IApplicationController>().ShowPasscodeRequest -= OnShowPasscodeRequest;
            IoCContainer.Container.Resolve<IBudgetController>().BudgetUpdated -= OnBudgetUpdated;
            IoCContainer.Container.Resolve<IAppBackgroundDetector>().OnPause();
        }

        private void OnShowPasscodeRequest()
        {
            RunOnUiThread(() =>
            {
                var intent = new Intent(this, typeof(PasscodeActivity));
                // SingleTop keeps a passcode screen already on top from being stacked again.
                intent.AddFlags(ActivityFlags.SingleTop);
                StartActivity(intent);
            });
        }

        protected virtual void OnBudgetUpdated(BudgetData budgetData)
        {
            IoCContainer.Container.Resolve<IAndroidUtils>().SendBroadcastToUpdateWidget(this);
        }

        public void SetStatusBarColor(Color color)
        {
            // Status bar colouring exists only from API level 21.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window.SetStatusBarColor(color);
            }
        }

        public void DoSomethingWithProgressAsync(Action work, string progressText)
        {
            var progress = DialogHelper.ShowProgress(this, progressText);
            Task.Run(() =>
            {
                try
                {
                    work();
                }
                finally
                {
                    // The finally block dismisses the dialog even if work throws; the exception
                    // stays inside the task and is not passed to the caller.
                    RunOnUiThread(() => DialogHelper.DismissProgress(progress));
                }
            });
        }

        protected void ShowAlert(string alert)
        {
            DialogHelper.ShowAlert(this, alert, Text.Current.Error, Text.Current.AlertOK);
        }

        /// <summary>
        /// Does nothing here; a subclass must override it for an alert to appear.
        /// </summary>
        public virtual void ShowDeleteRecurrenceAlert(Action onNoTapped, Action onYesTapped)
        {
        }
    }
}
