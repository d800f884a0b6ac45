/*
 * Signs a user in with email and password, checks the license, settles how local data and server
 * data combine, and then opens the main screen. A login tap runs the auth call, then license
 * verification, then either Sync directly or a premium screen that must return Ok before Sync.
 * Sync takes one of three routes: delete local data when opened from the welcome screen, merge
 * without asking for a gifted email, or ask the user to delete or merge. Every route that reaches
 * the main screen goes through LoadMainScreen. The single _progress field is handed from stage to
 * stage, and each stage dismisses the dialog the previous one showed.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.License;
using EvdeRen.Premium;
using Logic.EventBus;
using Logic.Promo;
using Proto;
using EvdeRen.Droid.Premium;
using EvdeRen.Droid.Classes.Premium.Experiments;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Portrait only, single-top, and the layout resizes when the soft keyboard opens; up
    /// navigation returns to the main screen.
    /// </summary>
    [Activity(Name = "com.torrovan.evderen.material.LoginActivity", Theme = "@style/ThemeLight", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop, ParentActivity = typeof(MainScreenActivity), WindowSoftInputMode = SoftInput.AdjustResize)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class LoginActivity : CustomActivity
    {
        /// <summary>
        /// These services are resolved once in ResolveDependencies; several handlers still resolve
        /// other services from the container at the moment they need them.
        /// </summary>
        private ISynchronizationService _syncService;
        private ISettingsService settingsService;
        private EvdeRen.Logic.Synchronization.ILocalDataEraser localDataEraser;
        private IEventBus eventBus;
        private IAuthController _authController;
        private EvdeRen.Droid.Premium.IPremiumActivityIntentFactory premiumActivityIntentFactory;
        private IWebGiftManager webGiftManager;

        private EditText _emailField;
        private EditText _passField;
        private Button _loginBtn;
        /// <summary>
        /// Holds only the most recent progress dialog: login, license verification and sync each
        /// assign it, and the following stage dismisses it, so an earlier dialog is no longer
        /// reachable once this is reassigned.
        /// </summary>
        private ProgressDialog _progress;
        /// <summary>
        /// When true, Sync always deletes local data and pulls from the server, skipping the gift
        /// check and the delete-or-merge dialog.
        /// </summary>
        private bool _fromWelcomeActivity;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.LoginActivityLayout);

            // Must run before any handler is attached, because the click and editor callbacks use
            // these fields.
            ResolveDependencies();

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = Text.Current.SignIn;

            _emailField = FindViewById<EditText>(Resource.Id.email_field);
            _emailField.Text = string.Empty;
            _emailField.Hint = Text.Current.Email;
            // The keyboard action on the email field only moves focus to the password field; it
            // never submits.
            _emailField.EditorAction += (sender, e) =>
            {
                _passField.RequestFocus();
            };

            _passField = FindViewById<EditText>(Resource.Id.password_field);
            _passField.Text = string.Empty;
            _passField.Hint = Text.Current.Password;
            // The keyboard action on the password field submits through the same handler as the
            // button, so the double-click guard and empty-field check apply to both.
            _passField.EditorAction += OnLoginBtnClicked;

            _loginBtn = FindViewById<Button>(Resource.Id.login_btn);
            _loginBtn.Text = Text.Current.LogInTitle;
            _loginBtn.Click += OnLoginBtnClicked;

            TextView signUpLbl = FindViewById<TextView>(Resource.Id.signup_lbl);
            SpannableString signUpLblText = new SpannableString(Text.Current.RegisterAction);
            // The underline covers the whole label, from index 0 to its length.
            signUpLblText.SetSpan(new UnderlineSpan(), 0, signUpLblText.Length(), 0);
            signUpLbl.TextFormatted = signUpLblText;
            signUpLbl.Click += OnSignupClicked;

            TextView retriveBtn = FindViewById<TextView>(Resource.Id.retrive_password_lbl);
            retriveBtn.Text = Text.Current.RetrievePassword;
            retriveBtn.Click += OnForgotClicked;

            TextView noProfile = FindViewById<TextView>(Resource.Id.no_profile_btn);
            noProfile.Text = Text.Current.NoProfile;

            // A missing extra reads as false, which gives the normal login flow.
            _fromWelcomeActivity = Intent.GetBooleanExtra("fromWelcomeScreen", false);
            if (_fromWelcomeActivity)
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.LoginWelcome_Start);
                // Coming from the welcome screen hides both the sign-up link and the no-profile
                // label.
                signUpLbl.Visibility = noProfile.Visibility = ViewStates.Gone;
            }
        }

        private void ResolveDependencies()
        {
            _syncService = IoCContainer.Container.Resolve<ISynchronizationService>();
            _authController = IoCContainer.Container.Resolve<IAuthController>();
            eventBus = IoCContainer.Container.Resolve<IEventBus>();
            localDataEraser = IoCContainer.Container.Resolve<EvdeRen.Logic.Synchronization.ILocalDataEraser>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<EvdeRen.Droid.Premium.IPremiumActivityIntentFactory>();
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            webGiftManager = IoCContainer.Container.Resolve<IWebGiftManager>();
        }

        /// <summary>
        /// A licensed user goes straight to sign-up. Otherwise the premium screen opens first, and
        /// sign-up starts only if it returns Ok; any other result shows an alert and stays here.
        /// </summary>
        private void OnSignupClicked(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender))
            {
                return;
            }

            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                var signupIntent = new Intent(this, typeof(SignupActivity));
                // NewTask plus ClearTop starts sign-up on top and removes any activities above an
                // existing sign-up instance.
                signupIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                StartActivity(signupIntent);
            }
            else
            {
                var intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.GetStarted_RegisterUser);
                StartForResult(intent, (result, resultIntent) =>
                {
                    if (result == Android.App.Result.Ok)
                    {
                        var signupIntent = new Intent(this, typeof(SignupActivity));
                        signupIntent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                        StartActivity(signupIntent);
                    }
                    else
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.PremiumCreateProfileWithoutSubscription, "");
                    }
                });
            }
        }

        private void OnLoginBtnClicked(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender))
            {
                return;
            }

            // Whitespace-only input counts as empty, so "   " in either field shows the
            // fill-all-fields alert and sends nothing.
            if (string.IsNullOrWhiteSpace(_emailField.Text) || string.IsNullOrWhiteSpace(_passField.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.FillAllFields, "");
                return;
            }

            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.Login_Start);

            RunOnUiThread(() =>
            {
                _progress = DialogHelper.ShowProgress(this, Text.Current.LoggingIn, false);
            });

            _authController.LoginAndroid(_emailField.Text.ToLowerInvariant().Trim(), _passField.Text, args =>
            {
                RunOnUiThread(() =>
                {
                    // These two calls and the dismissal run before the response is checked, so
                    // they happen on failed logins too.
                    IoCContainer.Container.Resolve<IPriceDiscriminationManager>().SetUserIsNewbee(false);
                    IoCContainer.Container.Resolve<IMobileCurrencyRateService>().UpdateCurrenciesRates();
                    DialogHelper.DismissProgress(_progress);

                    if (ResponseValidator.IsValid(args))
                    {
                        IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.Login_Success);
                    }
                    else
                    {
                        // On a failed login the error is shown and the flow stops here; the login
                        // progress is already dismissed.
                        DialogHelper.ShowOkAlert(this, ResponseValidator.GetErrorMessage(args), "");
                        return;
                    }

                    _progress = DialogHelper.ShowProgress(this, Text.Current.SyncInProgress, false);
                    // The callback ignores verifyArgs and reads HasLicense again, so the decision
                    // depends on the manager's state after verification.
                    IoCContainer.Container.Resolve<ILicenseManager>().VerifyAsync(verifyArgs =>
                    {
                        RunOnUiThread(() =>
                        {
                            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
                            {
                                // A licensed user has the accounts tutorial and first-start flags
                                // marked done before syncing.
                                IoCContainer.Container.Resolve<ISettingsService>().AccountsTutorialFinished = true;
                                IoCContainer.Container.Resolve<ISettingsService>().NotFirstTimeAppStart = true;
                                Sync();
                                return;
                            }

                            var intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.Login_NoLicense);
                            // Without a license the premium screen decides the outcome. Ok
                            // continues to Sync. Any other result dismisses the progress, logs the
                            // user out and shows the expired-subscription alert.
                            StartForResult(intent, (result, resultIntent) =>
                            {
                                if (result == Android.App.Result.Ok)
                                {
                                    IoCContainer.Container.Resolve<ISettingsService>().AccountsTutorialFinished = true;
                                    Sync();
                                    return;
                                }

                                RunOnUiThread(() =>
                                {
                                    DialogHelper.DismissProgress(_progress);
                                });
                                _authController.Logout(() => { });
                                DialogHelper.ShowOkAlert(this, Text.Current.ExpiredSubscriptionSync, "");
                            });
                        });
                    });
                });
            });
        }

        private void Sync()
        {
            // Closes the verification progress before any of the three sync routes opens its own
            // dialog.
            DialogHelper.DismissProgress(_progress);

            if (_fromWelcomeActivity)
            {
                ShowSyncProgress();
                _syncService.DeleteLocalDataAndSync(eventArgs =>
                {
                    IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.LoginWelcome_Finish);
                    LoadMainScreen();
                }, false);
                return;
            }

            // A gifted email is merged without a prompt, and the address is then removed from the
            // gift list.
            if (IsLoginInWebGiftList())
            {
                MergeData();
                IoCContainer.Container.Resolve<IWebGiftManager>().DeleteEmailFromGifted(_emailField.Text.ToLower().Trim());
                return;
            }

            // The buttons map to delete local data (positive), merge (negative) and cancel
            // (neutral), which OnLoginDialogClosed handles.
            DialogHelper.ShowAlert(this, Text.Current.SyncProfileLoginOptions, string.Empty, Text.Current.DeleteLocalData, Text.Current.MergeLocalData, Text.Current.CancelButton, OnLoginDialogClosed, string.Empty, true, true);
        }

        private bool IsLoginInWebGiftList()
        {
            return webGiftManager.IsEmailGifted(_emailField.Text.ToLower().Trim());
        }

        private void OnLoginDialogClosed(ActionButtonEnum action)
        {
            switch (action)
            {
                case ActionButtonEnum.Positive:
                    // Deleting local data needs a second confirmation before anything is erased.
                    DialogHelper.ShowAlert(this, Text.Current.SureWantToDeleteData, string.Empty, Text.Current.AlertOK, Text.Current.CancelButton, string.Empty, OnSureWantToDeleteDialogClosed, "", false, true);
                    break;
                case ActionButtonEnum.Negative:
                    MergeData();
                    break;
                case ActionButtonEnum.Neutral:
                    // Cancel logs the user out but leaves this screen open, so they can sign in
                    // again.
                    _authController.Logout(() => { });
                    break;
            }
        }

        /// <summary>
        /// Resets the sync settings and then synchronizes. The main screen opens when the sync
        /// callback fires, whatever result it carries.
        /// </summary>
        private void MergeData()
        {
            ShowSyncProgress();
            _syncService.ResetSyncSettings();
            _syncService.Synchronize(eventArgs =>
            {
                LoadMainScreen();
            });
        }

        /// <summary>
        /// Positive erases local data and syncs from the server; negative logs out and stays on
        /// this screen.
        /// </summary>
        private void OnSureWantToDeleteDialogClosed(ActionButtonEnum action)
        {
            switch (action)
            {
                case ActionButtonEnum.Positive:
                    ShowSyncProgress();
                    _syncService.DeleteLocalDataAndSync(eventArgs =>
                    {
                        LoadMainScreen();
                    }, false);
                    break;
                case ActionButtonEnum.Negative:
                    _authController.Logout(() => { });
                    break;
            }
        }

        /// <summary>
        /// Closes the sync progress, opens the main screen with NewTask and ClearTop, writes the
        /// post-login settings, and returns Ok to the caller before finishing.
        /// </summary>
        private void LoadMainScreen()
        {
            HideSyncProgress();

            var intent = new Intent(this, typeof(MainScreenActivity));
            intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
            StartActivity(intent);

            // Each successful login resets the budget type to monthly and arms the
            // subscription-expired alert.
            IoCContainer.Container.Resolve<ISettingsService>().BudgetType = BudgetType.Monthly;
            IoCContainer.Container.Resolve<ISettingsService>().NotFirstTimeAppStart = true;
            IoCContainer.Container.Resolve<ISettingsService>().NeedShowSubscriptionExpiredAlert = true;

            SetResult(Android.App.Result.Ok);
            Finish();
        }

        /// <summary>
        /// Only an empty email is rejected here. The address is lowercased and sent to the
        /// password-restore call, and the callback shows either the check-mail message or the
        /// server's error.
        /// </summary>
        private void OnForgotClicked(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(_emailField.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.EnterValidEmail, "");
                return;
            }

            ProgressDialog dialog = DialogHelper.ShowProgress(this, Text.Current.RetrievingPassword, false);
            _authController.RestorePassword(_emailField.Text.ToLowerInvariant(), args =>
            {
                RunOnUiThread(() =>
                {
                    DialogHelper.DismissProgress(dialog);
                    if (ResponseValidator.IsValid(args))
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.CheckMail, "");
                    }
                    else
                    {
                        DialogHelper.ShowOkAlert(this, ResponseValidator.GetErrorMessage(args), "");
                    }
                });
            });
        }

        /// <summary>
        /// Shows a determinate dialog and subscribes to sync progress on the UI thread. Each call
        /// must be matched by HideSyncProgress; two calls without a hide attach the handler twice.
        /// </summary>
        private void ShowSyncProgress()
        {
            RunOnUiThread(() =>
            {
                _progress = DialogHelper.ShowProgressDeterminated(this, Text.Current.LoadingPleaseWait);
                eventBus.SyncProgressChanged += OnSyncProgressChanged;
            });
        }

        /// <summary>
        /// Ignores updates while no dialog is tracked. The float is truncated, so 42.9 shows as 42.
        /// </summary>
        private void OnSyncProgressChanged(float progress)
        {
            if (_progress != null)
            {
                RunOnUiThread(() =>
                {
                    _progress.Progress = (int)progress;
                });
            }
        }

        /// <summary>
        /// Unsubscribes before dismissing, so a late progress event cannot write to a dialog that
        /// is closing.
        /// </summary>
        private void HideSyncProgress()
        {
            RunOnUiThread(() =>
            {
                eventBus.SyncProgressChanged -= OnSyncProgressChanged;
                DialogHelper.DismissProgress(_progress);
            });
        }
    }
}
