/*
 * Shows the signed-in account's email and subscription status, lets the user change email and
 * password, buy a subscription, or log out. OnCreate builds the views, and OnResume refreshes the
 * save button and subscription labels. Logout branches on license and sync state: licensed users
 * confirm and sync first, users with everything synchronized leave at once, and the rest are
 * offered a purchase. Every completed logout goes through Logout, which dismisses the shared
 * progress dialog, signs out, opens the login screen and finishes.
 */
using System;
using System.ComponentModel;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.License;
using EvdeRen.Premium;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.ProfileActivity", Theme = "@style/ThemeLight", ScreenOrientation = ScreenOrientation.Portrait, LaunchMode = LaunchMode.SingleTop, ParentActivity = typeof(MainScreenActivity))]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class ProfileActivity : CustomActivity
    {
        private TextView expireLbl;
        private EditText emailEditTxt;
        private EditText passEditTxt;
        private Button changeBtn;
        private Button buyBtn;
        /// <summary>
        /// Shared by the change-info flow and the logout sync; Logout and OnSyncAnswerClosed
        /// dismiss whatever dialog it holds.
        /// </summary>
        private ProgressDialog progress;
        private TextView subscriptionLbl;
        /// <summary>
        /// Read on every UpdateExpireLbl call, so the labels follow the manager's current state.
        /// </summary>
        private ILicenseManager licenseManager;
        private EvdeRen.Droid.Premium.IPremiumActivityIntentFactory premiumActivityIntentFactory;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.ProfileLayout);

            licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            premiumActivityIntentFactory = IoCContainer.Container.Resolve<EvdeRen.Droid.Premium.IPremiumActivityIntentFactory>();

            Toolbar toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = Text.Current.Profile;

            TextView email = FindViewById<TextView>(Resource.Id.my_email);
            email.Text = IoCContainer.Container.Resolve<ISettingsService>().EmailForSync;

            Button logoutBtn = FindViewById<Button>(Resource.Id.logout);
            logoutBtn.Text = Text.Current.LogoutBtn;
            logoutBtn.Click += OnLogoutBtnClicked;

            subscriptionLbl = FindViewById<TextView>(Resource.Id.my_plan_lbl);
            subscriptionLbl.Text = Text.Current.Subscription;

            TextView changeInfo = FindViewById<TextView>(Resource.Id.edit_email_password_lbl);
            changeInfo.Text = Text.Current.ChangeInfoLbl;

            buyBtn = FindViewById<Button>(Resource.Id.buy_subscription);
            buyBtn.Text = Text.Current.Buy;
            // Opens the premium screen and refreshes the subscription labels only when it returns
            // Ok.
            buyBtn.Click += (sender, e) =>
            {
                var intent = premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.Profile_Start);
                StartForResult(intent, (result, resultIntent) =>
                {
                    if(result == Result.Ok)
                    {
                        UpdateExpireLbl();
                    }
                });
            };

            expireLbl = FindViewById<TextView>(Resource.Id.expire_date_lbl);

            emailEditTxt = FindViewById<EditText>(Resource.Id.email_edit_txt);
            emailEditTxt.Text = IoCContainer.Container.Resolve<ISettingsService>().EmailForSync;
            // Each edit in either field re-evaluates whether the save button is enabled.
            emailEditTxt.TextChanged += (sender, e) =>
            {
                UpdateChangeBtn();
            };
            emailEditTxt.EditorAction += (sender, e) =>
            {
                passEditTxt.RequestFocus();
            };

            passEditTxt = FindViewById<EditText>(Resource.Id.pass_edit_txt);
            passEditTxt.Text = string.Empty;
            passEditTxt.Hint = Text.Current.ChangePassword;
            passEditTxt.TextChanged += (sender, e) =>
            {
                UpdateChangeBtn();
            };
            // The keyboard action on the password field saves immediately, even while the save
            // button is disabled.
            passEditTxt.EditorAction += (sender, e) =>
            {
                ChangeUserData();
            };

            changeBtn = FindViewById<Button>(Resource.Id.save_btn);
            changeBtn.Click += (s, e) =>
            {
                ChangeUserData();
            };
            changeBtn.Text = Text.Current.Edit;

            // Sets the initial button state and labels before the screen is first shown.
            UpdateChangeBtn();
            UpdateExpireLbl();
        }

        /// <summary>
        /// Refreshing here picks up license changes made while another screen, such as the premium
        /// screen, was in front.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateChangeBtn();
            UpdateExpireLbl();
        }

        private void ChangeUserData()
        {
            // Whitespace-only values are rejected here, even though UpdateChangeBtn enables the
            // button for them.
            if (string.IsNullOrWhiteSpace(emailEditTxt.Text) || string.IsNullOrWhiteSpace(passEditTxt.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.FillAllFields, "");
                return;
            }

            if (!ResponseValidator.IsValidEmail(emailEditTxt.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.EnterValidEmail, "");
                return;
            }

            RunOnUiThread(() =>
            {
                progress = DialogHelper.ShowProgress(this, Text.Current.SavingChanges, false);
            });

            // The email is lowercased and trimmed and the password is sent as typed. The callback
            // hands all dialog work to the UI thread.
            IoCContainer.Container.Resolve<IAuthController>().ChangeAccountInfo(emailEditTxt.Text.ToLowerInvariant().Trim(), passEditTxt.Text, e =>
            {
                RunOnUiThread(() =>
                {
                    DialogHelper.DismissProgress(progress);
                });

                // The checks run in order: success closes the screen, then a duplicate email, then
                // a cancelled request shown as no connection, and anything else as a server error.
                if (ResponseValidator.IsValid(e))
                {
                    Finish();
                }
                else if (e.Result == Proto.Result.EmailAlreadyExists)
                {
                    RunOnUiThread(() =>
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.EmailAlreadyInUse, "");
                    });
                }
                else if (e.Cancelled)
                {
                    RunOnUiThread(() =>
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.NoInternetConnection, "");
                    });
                }
                else
                {
                    RunOnUiThread(() =>
                    {
                        DialogHelper.ShowOkAlert(this, Text.Current.ServerError, "");
                    });
                }
            });
        }

        private void UpdateChangeBtn()
        {
            // Enabled only when both fields contain text; whitespace alone still enables it.
            changeBtn.Enabled = !string.IsNullOrEmpty(emailEditTxt.Text) && !string.IsNullOrEmpty(passEditTxt.Text);
        }

        /// <summary>
        /// Resets the label text, spans and buy button to their defaults first, so no styling from
        /// an earlier state remains. The title is the plain subscription text without a license,
        /// the platinum title with platinum, and the premium title otherwise.
        /// </summary>
        private void UpdateExpireLbl()
        {
            expireLbl.TextFormatted = null;
            expireLbl.Text = "";
            buyBtn.Visibility = ViewStates.Visible;

            subscriptionLbl.Text = !licenseManager.HasLicense ? Text.Current.Subscription : licenseManager.HasPlatinumLicense ? Text.Current.ProfilePlatinumSectionTitle : Text.Current.ProfilePremiumSectionTitle;

            // Buying is hidden for platinum holders and for licensed organization admins.
            if (licenseManager.HasPlatinumLicense || licenseManager.HasLicense && licenseManager.LicenseType == LicenseType.OrganizationAdmin)
            {
                buyBtn.Visibility = ViewStates.Gone;
            }

            if (licenseManager.HasLicense)
            {
                // An organization admin without platinum has no expiry, so a fixed unlimited
                // message is shown.
                if (licenseManager.LicenseType == LicenseType.OrganizationAdmin && !licenseManager.HasPlatinumLicense)
                {
                    expireLbl.Text = Text.Current.UnlimitedSubscriptionMessage;
                }
                else
                {
                    // Platinum holders see the platinum expiration date, everyone else the regular
                    // expiry. Both use a two-digit day, abbreviated month and four-digit year.
                    string expireLblText = string.Format("{0}: {1}", Text.Current.DateOfExpireLbl, licenseManager.HasPlatinumLicense ? licenseManager.PlatinumExpirationDate.ToString("dd MMM yyyy") : licenseManager.ExpireDate.ToString("dd MMM yyyy"));

                    SpannableString spanString = new SpannableString(expireLblText);

                    // Finds the first ": ". For "X: D" that is index 1, so the colour span runs
                    // from index 2 to the end and covers the space and the date.
                    int index = expireLblText.IndexOf(": ");

                    spanString.SetSpan(new ForegroundColorSpan(new Color(141, 153, 150)), index + 1, spanString.Length(), 0);

                    expireLbl.TextFormatted = spanString;
                }
            }
            else
            {
                // Without a license the label shows the expired-subscription message instead of a
                // date.
                expireLbl.Text = Text.Current.ExpiredSubscriptionSync;
            }
        }

        /// <summary>
        /// Licensed users are asked to confirm and then sync. Unlicensed users with all changes
        /// synchronized log out at once. The rest get a choice between buying (positive) and
        /// logging out (negative).
        /// </summary>
        private void OnLogoutBtnClicked(object sender, EventArgs e)
        {
            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                DialogHelper.ShowAlert(this, Text.Current.LogoutQuestion, string.Empty, Text.Current.LogoutBtn, Text.Current.CancelButton, string.Empty, OnLogoutDialogClosed, "", false, true);
                return;
            }

            if (IoCContainer.Container.Resolve<ISettingsService>().AllChangesSynchronized)
            {
                Logout();
                return;
            }

            DialogHelper.ShowAlert(this, Text.Current.LogoutQuestionNoSub, string.Empty, Text.Current.Buy, Text.Current.LogoutBtn, string.Empty, OnLogoutWithoutLicenseDialogClosed, "", false, true);
        }

        public void OnLogoutDialogClosed(ActionButtonEnum action)
        {
            if (action == ActionButtonEnum.Positive)
            {
                progress = DialogHelper.ShowProgress(this, Text.Current.SyncInProgress, false);
                // Syncs before logging out so local changes reach the server; OnSyncCompleted
                // decides what happens next.
                IoCContainer.Container.Resolve<ISynchronizationService>().Synchronize(OnSyncCompleted);
            }
        }

        private void OnLogoutWithoutLicenseDialogClosed(ActionButtonEnum action)
        {
            if (action == ActionButtonEnum.Positive)
            {
                var intent = IoCContainer.Container.Resolve<EvdeRen.Droid.Premium.IPremiumActivityIntentFactory>().Create(this, PremiumFromScreenEnum.Profile_Logout);
                // Opened with StartActivity rather than for a result, so the labels refresh only
                // through OnResume.
                StartActivity(intent);
            }
            else if (action == ActionButtonEnum.Negative)
            {
                Logout();
            }
        }

        /// <summary>
        /// Only a Success result that also has a response counts. Anything else asks whether to log
        /// out anyway.
        /// </summary>
        private void OnSyncCompleted(Proto.SyncCompletedEventArgs syncEventArgs)
        {
            if (syncEventArgs.Result == Proto.Result.Success && syncEventArgs.HasResponse)
            {
                Logout(() => { });
                return;
            }

            DialogHelper.ShowAlert(this, Text.Current.SyncLogoutRetry, "", Text.Current.LogoutContinue, Text.Current.CancelButton, "", OnSyncAnswerClosed, "", false, true);
        }

        private void OnSyncAnswerClosed(ActionButtonEnum action)
        {
            // Positive logs out despite the failed sync; any other choice only closes the progress
            // and keeps the user signed in.
            if (action == ActionButtonEnum.Positive)
            {
                Logout();
                return;
            }

            DialogHelper.DismissProgress(progress);
        }

        /// <summary>
        /// Dismisses any progress dialog, signs out with the given callback (null when omitted),
        /// opens the login screen and closes this one.
        /// </summary>
        private void Logout(Action callback = null)
        {
            DialogHelper.DismissProgress(progress);
            IoCContainer.Container.Resolve<IAuthController>().Logout(callback);
            StartActivity(typeof(LoginActivity));
            Finish();
        }
    }
}
