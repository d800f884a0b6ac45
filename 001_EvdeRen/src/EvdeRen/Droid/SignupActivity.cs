/*
 * Registers a new account with an email and a repeated password. The form is validated step by
 * step. If the user has no license and was not invited, the premium screen is shown first, and
 * sign-up goes ahead only if it returns Ok. After the server accepts the registration, the license
 * is verified. The screen then either returns Ok to a caller that came from a purchase flow, or
 * starts synchronization and opens the main screen on a cleared task. Intent extras choose between
 * these routes and can also show a welcome popup.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.AppCompat.Widget;
using Android.Text;
using Android.Text.Style;
using AndroidX.AppCompat.App;
using AlertDialog = Android.App.AlertDialog;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;
using EvdeRen.Logic;
using EvdeRen.Data;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic.Authorization;
using EvdeRen.Premium;

namespace EvdeRen.Droid
{
    [Activity(
       Name = "com.torrovan.evderen.material.SignupActivity",
       Theme = "@style/ThemeLight",
       ScreenOrientation = ScreenOrientation.Portrait,
       LaunchMode = LaunchMode.SingleTop,
       ParentActivity = typeof(MainScreenActivity),
       WindowSoftInputMode = SoftInput.AdjustResize)]
    [MetaData("android.support.PARENT_ACTIVITY",
        Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class SignupActivity : CustomActivity
    {
        private EditText _email;
        private EditText _pass;
        private EditText _rpass;
        private TextView _loginTxt;
        private bool _fromInvite;
        /// <summary>
        /// These flags are read from intent extras in OnCreate and decide where the user goes after
        /// a successful registration or a Back press.
        /// </summary>
        private bool _fromSnippetsPurchase = false;
        private bool _showSuccesfullPurchasePopup;

        private ISettingsService settingsService;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            settingsService = IoCContainer.Container.Resolve<ISettingsService>();

            SetContentView(Resource.Layout.signup);

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.SignUp;


            _fromSnippetsPurchase = Intent.GetBooleanExtra("premium_pitch_from_screen", false);
            _showSuccesfullPurchasePopup = Intent.GetBooleanExtra("ShowSuccessfullPurchasePopup", false);

            _email = FindViewById<EditText>(Resource.Id.signup_email);
            _pass = FindViewById<EditText>(Resource.Id.signup_pass);
            _rpass = FindViewById<EditText>(Resource.Id.signup_rpass);
            _loginTxt = FindViewById<TextView>(Resource.Id.signup_login_txt);
            // The fields always start empty.
            _email.Text = _pass.Text = _rpass.Text = string.Empty;

            _email.Hint = Text.Current.Email;
            _pass.Hint = Text.Current.Password;
            _rpass.Hint = Text.Current.ConfirmPasscode;

            // The login link is underlined across the whole string.
            var ss = new SpannableString(Text.Current.LoginAction);
            ss.SetSpan(new UnderlineSpan(), 0, ss.Length(), 0);
            _loginTxt.TextFormatted = ss;
            _loginTxt.Click += OnLoginClicked;

            FindViewById<TextView>(Resource.Id.signup_have_profile_txt).Text = Text.Current.HaveProfile;

            var nextBtn = FindViewById<Button>(Resource.Id.signup_btn);
            nextBtn.Text = Text.Current.NextLbl;
            nextBtn.Click += OnRegisterBtnClick;

            _fromInvite = Intent.GetBooleanExtra("FromInvite", false);

            if (_showSuccesfullPurchasePopup)
            {
                DialogHelper.ShowOkAlert(this, Text.Current.SignUpWelcomePopupMessageUnisex,
                    Text.Current.SignUpWelcomePopupTitle);
            }
        }

        private void OnLoginClicked(object sender, EventArgs e)
        {
            StartActivity(typeof(LoginActivity));
        }

        private void OnRegisterBtnClick(object sender, EventArgs e)
        {
            // The checks run in order and stop at the first failure: required fields, then email
            // format, then password confirmation.
            if (string.IsNullOrWhiteSpace(_email.Text) || string.IsNullOrWhiteSpace(_pass.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.FillAllFields, "");
                return;
            }

            if (!ResponseValidator.IsValidEmail(_email.Text))
            {
                DialogHelper.ShowOkAlert(this, Text.Current.EnterValidEmail, "");
                return;
            }

            // An empty confirmation fails here whenever the password is not empty.
            if (_pass.Text != _rpass.Text)
            {
                DialogHelper.ShowOkAlert(this, Text.Current.PasscodeConfirmationDiffers, "");
                return;
            }

            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.RegistrationStep1);

            // Users who are licensed or invited skip the premium screen.
            if (IoCContainer.Container.Resolve<EvdeRen.Logic.License.ILicenseManager>().HasLicense || _fromInvite)
            {
	            TrySignUp();
            }
            else
            {
	            var intent = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>()
                    .Create(this, PremiumFromScreenEnum.CreateProfile);
	            // Only an Ok result from the premium screen continues to sign-up; any other result
	            // explains that a profile needs a subscription.
	            StartForResult(intent, (result, resultIntent) =>
	            {
		            if (result == Result.Ok)
		            {
			            TrySignUp();
		            }
		            else
		            {
			            DialogHelper.ShowOkAlert(this, Text.Current.PremiumCreateProfileWithoutSubscription, "");
		            }
	            });
            }

        }

        /// <summary>
        /// Shows a blocking progress dialog while registering. The callback marshals UI work with
        /// RunOnUiThread.
        /// </summary>
        private void TrySignUp()
        {
	        var dialog = DialogHelper.ShowProgress(this, Text.Current.LoggingIn, false);
	        var authController = IoCContainer.Container.Resolve<IAuthController>();
	        // The email is lowercased and trimmed before it is sent, so addresses that differ only
	        // in case or surrounding spaces map to the same account.
	        authController.RegisterAndroid(_email.Text.ToLowerInvariant().Trim(), _pass.Text,
		        e =>
		        {
			        // These two calls run whether or not registration succeeded.
			        var priceDiscriminatonManager = IoCContainer.Container.Resolve<EvdeRen.Droid.Classes.Premium.Experiments.IPriceDiscriminationManager>();
			        priceDiscriminatonManager.SetUserIsNewbee(true);

			        IoCContainer.Container.Resolve<IMobileCurrencyRateService>().UpdateCurrenciesRates();

			        RunOnUiThread(() => { DialogHelper.DismissProgress(dialog); });
			        if (ResponseValidator.IsValid(e))
			        {
				        IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.Registration);

				        // Navigation waits until license verification calls back, whatever its
				        // result.
				        IoCContainer.Container.Resolve<EvdeRen.Logic.License.ILicenseManager>()
					        .VerifyAsync(
						        (obj) =>
						        {
							        RunOnUiThread(() =>
							        {
								        // A caller from the purchase flow receives Ok. Everyone
								        // else is sent to a new main screen that clears the
								        // activities above it.
								        if (_fromSnippetsPurchase)
								        {
									        SetResult(Result.Ok);
									        Finish();
								        }
								        else
								        {
									        IoCContainer.Container.Resolve<ISynchronizationService>().Synchronize(null);

									        var intent = new Intent(this, typeof(MainScreenActivity));
									        intent.AddFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
									        StartActivity(intent);
								        }
							        });
						        });
			        }
			        else
			        {
				        RunOnUiThread(() =>
				        {
					        DialogHelper.ShowOkAlert(this, ResponseValidator.GetErrorMessage(e), "");
				        });
			        }
		        });
        }

        public override void OnBackPressed()
        {
            // After an invitation the cancel result is set explicitly so that the inviting screen
            // can tell that sign-up was abandoned.
            base.OnBackPressed();

            if (_fromInvite)
            {
                SetResult(Result.Canceled);
                Finish();
            }
        }
    }
}
