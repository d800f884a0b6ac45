/*
 * Serves as the launcher activity that brings the app up before any real screen is shown. OnCreate
 * loads settings, sets the launcher layout, checks for Google Play Services and makes the status
 * bar transparent. On the first OnResume it runs the application controller's AppStart on a
 * background thread, and migration events drive a progress dialog on the UI thread. When startup
 * completes, or if it already had, LaunchApplication opens the snippet screen on the very first
 * launch or the main screen otherwise, then finishes this activity.
 */
using System;
using Android.App;
using Android.Content.PM;
using Android.Content;
using Android.OS;
using AndroidX.AppCompat.App;
using Android.Gms.Common;
using AndroidX.Core.App;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Sms;
using Ids = EvdeRen.Data.Ids;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Portrait only and marked as the main launcher; it handles orientation and keyboard changes
    /// itself instead of being recreated, and the intent filter lets browsable VIEW links with the
    /// given scheme open it.
    /// </summary>
    [Activity(ScreenOrientation = ScreenOrientation.Portrait,
        Exported = true,
        Name = "com.torrovan.evderen.material.LauncherActivity",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.KeyboardHidden,
        Icon = "@drawable/ic_launcher", Theme = "@style/Custom.LauncherBackground",
        MainLauncher = true)]
    [IntentFilter(new[] { "android.intent.action.VIEW" },
        DataScheme = "ampYOUR_AMPLITUDE_APP_ID",
        Categories = new[] { "android.intent.category.DEFAULT", "android.intent.category.BROWSABLE" })]
    public class LauncherActivity : AppCompatActivity
    {
        private const string Tag = "LauncherActivity";

        private ISettingsService settingsService;
        private ProgressDialog progressDialog;
        // Set on the first OnResume that finds the app uninitialized, so a later resume before
        // startup finishes does not start a second AppStart thread.
        private bool appStartRequested;

        private const string _amplitudeKey = "YOUR_AMPLITUDE_API_KEY";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ResolveDependencies();
            SetContentView(Resource.Layout.launcher_layout);
            // Its boolean result is not used here; when Play Services is unavailable, the effect
            // is either the resolution dialog or the activity finishing.
            RegisterApplicationInGsm();
            // Setup full transparent status bar.
            if ((int)Build.VERSION.SdkInt >= 21)
            {
                Window.SetStatusBarColor(Android.Graphics.Color.Transparent);
                Window.DecorView.SystemUiVisibility = (Android.Views.StatusBarVisibility)Android.Views.SystemUiFlags.LayoutStable;
            }
        }

        private void ResolveDependencies()
        {
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
        }

        private void RegisterApplicationInGsm()
        {
            CheckPlayServices();
        }

        // Returns true only when Play Services reports success; a user-resolvable error shows its
        // dialog with request code 9000, any other error logs and finishes the activity, and both
        // failure cases return false.
        private bool CheckPlayServices()
        {
            GoogleApiAvailability googleApiAvailability = GoogleApiAvailability.Instance;
            int resultCode = googleApiAvailability.IsGooglePlayServicesAvailable(this);

            if (resultCode != ConnectionResult.Success)
            {
                if (googleApiAvailability.IsUserResolvableError(resultCode))
                {
                    googleApiAvailability.GetErrorDialog(this, resultCode, 9000).Show();
                }
                else
                {
                    Trace.Print(Tag, "This device is not supported");
                    Finish();
                }
                return false;
            }
            return true;
        }

        protected override void OnStart()
        {
            base.OnStart();
        }

        protected override void OnStop()
        {
            base.OnStop();
        }

        protected override void OnResume()
        {
            base.OnResume();
            Android.Util.Log.Info(Tag, string.Format("::OnResume, CKApp.App.FullyInitialized = {0}",
                CKApp.App.FullyInitialized));

            if (!CKApp.App.FullyInitialized)
            {
                // A resume while startup is still running only re-attaches the migration handlers
                // that OnPause removed; AppStartCompleted is still attached from InitApplication.
                if (appStartRequested)
                {
                    IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationStarted += OnMigrationStarted;
                    IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationProgressChanged += OnMigrationProgressChanged;
                    IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationCompleted += OnMigrationCompleted;
                    return;
                }
                appStartRequested = true;
                // AppStart runs off the UI thread, so every handler that touches views goes
                // through RunOnUiThread.
                var startAppThread = new System.Threading.Thread(() =>
                {
                    InitApplication();
                });
                startAppThread.Start();
                return;
            }

            LaunchApplication();
        }

        protected override void OnPause()
        {
            base.OnPause();
            // Only the migration handlers are detached, so AppStartCompleted can still fire and
            // launch the next screen while this activity is paused.
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationStarted -= OnMigrationStarted;
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationProgressChanged -= OnMigrationProgressChanged;
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationCompleted -= OnMigrationCompleted;
        }

        // All handlers are attached before AppStart is called, so events raised during startup
        // reach them; the timed analytics event started here is ended in OnAppStartCompleted.
        public void InitApplication()
        {
            IoCContainer.Container.Resolve<IAnalyticsService>().StartTimedEvent(AnalyticEventEnum.FirstPageLoadAfterInstall);
            IoCContainer.Container.Resolve<IApplicationController>().AppStartCompleted += OnAppStartCompleted;
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationStarted += OnMigrationStarted;
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationProgressChanged += OnMigrationProgressChanged;
            IoCContainer.Container.Resolve<IApplicationController>().LogicMigrationCompleted += OnMigrationCompleted;
            IoCContainer.Container.Resolve<IApplicationController>().AppStart();
        }

        private void OnMigrationStarted()
        {
            RunOnUiThread(() =>
            {
                // The dialog is kept in a field because the progress and completion handlers
                // update and dismiss it, so they rely on this handler having run first.
                progressDialog = DialogHelper.ShowProgressDeterminated(this, Data.Text.Current.MigratingInProgress);
            });
        }

        private void OnMigrationProgressChanged(int progress)
        {
            RunOnUiThread(() =>
            {
                progressDialog.Progress = progress;
            });
        }

        private void OnMigrationCompleted()
        {
            RunOnUiThread(() =>
            {
                DialogHelper.DismissProgress(progressDialog);
            });
        }

        private void OnAppStartCompleted()
        {
            IoCContainer.Container.Resolve<IAnalyticsService>().EndTimedEvent(AnalyticEventEnum.FirstPageLoadAfterInstall);

            // Marking the app initialized makes every later OnResume skip startup and call
            // LaunchApplication directly.
            CKApp.App.FullyInitialized = true;
            IoCContainer.Container.Resolve<IBankService>().GetBanksFromServer();
            IoCContainer.Container.Resolve<ILocationService>().GetCurrentLocationAsync(null);
            LaunchApplication();
        }

        // Can be called from a background thread, since UI work is posted with RunOnUiThread. It
        // refreshes widgets, then on the first launch records the launch time, marks the user new,
        // assigns test groups and opens the snippet screen; otherwise it opens the main screen.
        public void LaunchApplication()
        {
            IoCContainer.Container.Resolve<IAndroidUtils>().SendBroadcastToUpdateWidget(this);
            if (!IoCContainer.Container.Resolve<ISettingsService>().NotFirstTimeAppStart)
            {
                // user opened the app for the first time
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.FIRST_TIME_APP_LAUNCH);
                IoCContainer.Container.Resolve<ISettingsService>().FirstTimeAppStartDateTime = DateTime.Now;

                IoCContainer.Container.Resolve<IPriceDiscriminationManager>().SetUserIsNewbee(true);
                IoCContainer.Container.Resolve<IAbTestingService>().SetTestGroupForUserMarch2017(true);
                IoCContainer.Container.Resolve<IAbTestingService>().SetTestGroup2017April();

                RunOnUiThread(() =>
                {
                    SnippetActivity.Start(this);
                    Finish();
                });
                return;
            }

            CKApp.App.ApplicationResume.ForceNextOnResumeIsApplicationResume();
            RunOnUiThread(() =>
            {
                var intent = new Intent(this, typeof(MainScreenActivity));
                // Extras from the intent that started the launcher are copied onto the main screen
                // intent so that screen receives them.
                if (Intent.Extras != null)
                {
                    intent.PutExtras(Intent.Extras);
                }
                // ClearTop removes any activities above an existing MainScreenActivity in the task
                // instead of stacking another copy on top.
                intent.SetFlags(ActivityFlags.ClearTop);
                StartActivity(intent);
                Finish();
            });
        }
    }
}
