/*
 * Shows one page of a welcome pager: a title, a text and an image, all kept in the fragment's
 * arguments. The page whose title matches SnippetTitle6 also gets premium price views from the
 * host and two buttons. One button starts the app for the first time, and the other opens the
 * login screen. OnCreateView builds the views, OnActivityCreated fills them, and OnDestroyView
 * detaches the host's premium view. OnActivityResult finishes or continues the welcome flow when a
 * started screen returns.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Fragment.App;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Droid.Classes._Activities.PremiumScreens;

namespace EvdeRen.Droid
{
	public class SnippetFragment : AndroidX.Fragment.App.Fragment
	{
		private TextView title;
		private TextView text;
		private ImageView image;
		private LinearLayout snippetContentLayout;

		public int PageIndex { get; set; }

		/// <summary>
		/// Puts the page's data in the arguments bundle rather than in fields, since Android
		/// restores a fragment's arguments when it recreates the fragment.
		/// </summary>
		public static SnippetFragment NewIntance(SnippetPage page)
		{
			var result = new SnippetFragment();
			result.Arguments = new Bundle();
			result.Arguments.PutString("snippet_title", page.Title);
			result.Arguments.PutString("snippet_text", page.Text);
			result.Arguments.PutInt("snippet_drawable_id", page.ImageDrawableId);

			return result;
		}

		private string Title { get { return this.Arguments.GetString("snippet_title"); } }

		private string SnippetText { get { return this.Arguments.GetString("snippet_text"); } }

		/// <summary>
		/// Falls back to 0 when the key is missing.
		/// </summary>
		private int DrawableId { get { return this.Arguments.GetInt("snippet_drawable_id", 0); } }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			LinearLayout v = (LinearLayout)inflater.Inflate (Resource.Layout.welcome_screen_view, null);

			title = v.FindViewById<TextView> (Resource.Id.title);
			text = v.FindViewById<TextView> (Resource.Id.text);
			image = v.FindViewById<ImageView> (Resource.Id.image);

			// Only the page whose title equals SnippetTitle6 is matched here, by comparing the
			// title text.
			if (Title == Text.Current.SnippetTitle6) {
				snippetContentLayout = v.FindViewById<LinearLayout> (Resource.Id.snippetContent);
				var buttons = v.FindViewById<LinearLayout> (Resource.Id.buttonsLayout);
				// A height of 0 with weights 0.7 and 0.3 splits the available height between
				// content and buttons 70/30.
				LinearLayout.LayoutParams snippetContentLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0);
				snippetContentLayoutParams.Weight = 0.7f;
				snippetContentLayout.LayoutParameters = snippetContentLayoutParams;
				LinearLayout.LayoutParams buttonsLayoutParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, 0);
				buttonsLayoutParams.Weight = 0.3f;
				buttons.LayoutParameters = buttonsLayoutParams;

				IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumPriceTooltip);

				int marginTop = (int)Resources.GetDimension(Resource.Dimension.premium_btn_margins);

				// The host context must implement IPremiumButtonsProvider; otherwise the cast
				// gives null and the call throws.
				var premiumPriceView = (Context as IPremiumButtonsProvider).GetPremiumButtons();
				snippetContentLayout.AddView(premiumPriceView);

				var premiumButton = new Button(Activity);
				LinearLayout.LayoutParams premiumParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
				premiumParams.SetMargins(0, marginTop, 0, 0);
				premiumButton.LayoutParameters = premiumParams;
				premiumButton.Text = Text.Current.ContinueFoFree;
				premiumButton.SetBackgroundResource (Resource.Drawable.rounded_btn_welcome_blue);
				premiumButton.SetTextColor(Android.Graphics.Color.White);
				premiumButton.Click += OnFirstTimeBtnClicked;
				snippetContentLayout.AddView(premiumButton);

				var loginButton = new Button(Activity);
				LinearLayout.LayoutParams loginParams = new LinearLayout.LayoutParams(LinearLayout.LayoutParams.MatchParent, LinearLayout.LayoutParams.WrapContent);
				loginParams.SetMargins(0, marginTop, 0, 0);
				loginButton.LayoutParameters = loginParams;
				loginButton.Text = Text.Current.IamEvdeRenUser;
				loginButton.SetBackgroundResource(Resource.Drawable.rounded_btn_welcome_white);
				loginButton.Click += (object sender, EventArgs e) =>
				{
					// Clicks within 500 ms of the previous one are dropped.
					if (ClickHelper.PreventFastDoubleClick(sender, 500)) return;

					OnLoginBtnClicked();
				};
				snippetContentLayout.AddView(loginButton);
			}

			return v;
		}

		public override void OnDestroyView()
		{
			base.OnDestroyView();

			if(snippetContentLayout != null)
			{
				// The premium view comes from the host, so it is removed from this layout when the
				// fragment's view is destroyed; this leaves it without this layout as a parent.
				var premiumPriceView = (Context as IPremiumButtonsProvider).GetPremiumButtons();
				if(premiumPriceView != null)
				{
					snippetContentLayout.RemoveView(premiumPriceView);
				}
			}
		}

		private void OnLoginBtnClicked()
		{
			IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.LoginFromWelcomeScreen);
			var intent = new Intent(Activity, typeof(LoginActivity));
			intent.PutExtra("fromWelcomeScreen", true);
			// The login screen starts only when the host is a CustomActivity; request code 2000
			// routes its result back to OnActivityResult.
			var welcomeActivity = Activity as CustomActivity;
			if (welcomeActivity != null)
			{
				welcomeActivity.StartActivityFromFragment(this, intent, 2000);
			}
		}

		public override void OnActivityCreated (Bundle savedInstanceState)
		{
			base.OnActivityCreated (savedInstanceState);

			// Runs after OnCreateView, so the view fields are already set.
			title.Text = Title;
			text.Text = SnippetText;
			image.SetImageResource(DrawableId);
		}

		private void OnFirstTimeBtnClicked(object sender, EventArgs e)
		{
			// Ignores repeated clicks so the first-start sequence runs once.
			if (ClickHelper.PreventSecondClick(sender))
				return;

			IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.FirstTimeFromWelcomeScreen);

			StartApplicationFirstTime();
		}

		/// <summary>
		/// Refreshes currency rates, marks the first start as done, and for a Russian locale
		/// creates the SMS feature notification. It then opens the main screen with its tutorial
		/// flag, using ClearTop and NewTask, and finishes the welcome activity.
		/// </summary>
		private void StartApplicationFirstTime()
		{
			IoCContainer.Container.Resolve<IMobileCurrencyRateService>().UpdateCurrenciesRates();
			IoCContainer.Container.Resolve<ISettingsService>().NotFirstTimeAppStart = true;
			IoCContainer.Container.Resolve<ISettingsService>().DontShowSmsWelcomeScreen = true;
			if (Resources.Configuration.Locale.Language == "ru")
			{
				SmsFeatureNotificationHelper.CreateSmsFeatureNotification();
			}

			Intent intent = new Intent(Activity, typeof(MainScreenActivity));
			intent.PutExtra("main_screen_show_tutorial", true);
			intent.AddFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
			StartActivity(intent);

			Activity.Finish();
		}

		public override void OnActivityResult(int requestCode, int resultCode, Intent data)
		{
			base.OnActivityResult(requestCode, resultCode, data);

			// A successful login finishes the welcome activity; request code 9998 runs the
			// first-start sequence whatever its result code.
			if(requestCode == 2000)
			{
				if(resultCode == ((int)Result.Ok))
				{
					Activity.Finish();
				}
			}
			else if(requestCode == 9998)
			{
				StartApplicationFirstTime();
			}
		}
	}
}
