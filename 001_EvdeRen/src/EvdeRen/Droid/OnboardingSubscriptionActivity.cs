/*
 * Onboarding screen that asks for an email address and subscribes it through the email collection
 * service. The Next button stays disabled, and the check mark hidden, until the text passes email
 * validation. Submitting shows a progress dialog and waits for an asynchronous callback. On
 * success the screen closes; on failure an alert offers a retry or closes the screen.
 */
using System;
using Android.App;
using Android.Widget;
using Android.OS;
using Android.Views;
using EvdeRen.Logic;
using EvdeRen.Data;
using Android.Content.PM;

namespace EvdeRen.Droid
{
	[Activity(Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait,
        Name = "com.torrovan.evderen.material.OnboardingSubscriptionActivity")]
	[MetaData("android.support.PARENT_ACTIVITY", Value="com.torrovan.evderen.material.MainScreenActivity")]
	public class OnboardingSubscriptionActivity : CustomActivity
	{
		private ProgressDialog _progress;
		IEmailsCollectionService _emailsCollectionService;
		private EditText _email;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate(bundle);
			_emailsCollectionService = EvdeRen.Logic.IoCContainer.Container.Resolve<IEmailsCollectionService> ();

			SetContentView(Resource.Layout.OnboardingSubscriptionLayout);


			EvdeRen.Logic.IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OnboardingEmail_Appear);

			var advantages = FindViewById<TextView> (Resource.Id.advantages);
			var header = FindViewById<TextView> (Resource.Id.header);

			_email = FindViewById<EditText>(Resource.Id.email);
			var nextBtn = FindViewById<Button> (Resource.Id.next_btn);
			var checkMark = FindViewById<ImageView>(Resource.Id.check_mark);

			checkMark.Visibility = ViewStates.Gone;
			advantages.Typeface = _email.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Regular.ttf");

			advantages.Text = Text.Current.SubscriptionAdvantages;
			header.Text = Text.Current.OnboardingSubscriptionHeader;
			_email.Hint = Text.Current.YourEmail;
			// Runs on every edit, so the button and check mark always follow the current text's
			// validity.
			_email.TextChanged += (sender, e) => {
				if (ResponseValidator.IsValidEmail(_email.Text))
				{
					checkMark.Visibility = ViewStates.Visible;
			        nextBtn.Enabled = true;
				}
				else
				{
					checkMark.Visibility = ViewStates.Gone;
			        nextBtn.Enabled = false;
				}
			};

			nextBtn.Text = Text.Current.NextLbl;
			nextBtn.Click += (sender, e) => {
				OnNextBtnClick();
			};

            // Starts disabled because the field is empty when the screen opens.
            nextBtn.Enabled = false;

            var backButton = FindViewById<ImageButton>(Resource.Id.backButton);
			backButton.Click +=  (sender, e) => {
                Finish ();
			};
		}

		void OnNextBtnClick()
		{
			EvdeRen.Logic.IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OnboardingEmail_DoneSubscribe);
			// The progress dialog is kept in a field so the completion callback can dismiss it.
			_progress = DialogHelper.ShowProgress(this, Text.Current.Waiting, false);
			_emailsCollectionService.Subscribe(_email.Text, OnSubscribtionCompleted);

		}

		/// <summary>
		/// Enter submits only a valid email and then continues to the base handler; an invalid one
		/// shows an alert and returns false without calling the base.
		/// </summary>
		public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
		{
			if (keyCode == Keycode.Enter) {
				if(ResponseValidator.IsValidEmail(_email.Text))
				{
					OnNextBtnClick();
				}
				else
				{
					DialogHelper.ShowOkAlert(this, Text.Current.EnterValidEmail);
					return false;
				}
			}
			return base.OnKeyUp (keyCode, e);
		}

		/// <summary>
		/// Work is moved onto the UI thread before touching dialogs or finishing, since this code
		/// does not fix the thread the service calls back on.
		/// </summary>
		void OnSubscribtionCompleted(bool success)
		{
			RunOnUiThread(() => {
				EvdeRen.Logic.IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.OnboardingEmail_OnSubscribeCompleted);
				DialogHelper.DismissProgress(_progress);
				if(success)
				{
					Finish();
				}
				else
				{
					DialogHelper.ShowAlert(this, Text.Current.ErrorTryLater, Text.Current.Error, 
					                       Text.Current.RepeatLbl, Text.Current.CancelButton, 
					                       string.Empty, OnDialogClosed);
				}
			});
		}

		/// <summary>
		/// Positive retries the same address through OnNextBtnClick; Negative closes the screen;
		/// any other action leaves the alert's result unhandled.
		/// </summary>
		void OnDialogClosed(ActionButtonEnum action)
		{
			switch (action) {
			case ActionButtonEnum.Positive:
				OnNextBtnClick();
				break;
			case ActionButtonEnum.Negative:
				Finish();
				break;
			}
		}
	}
}
