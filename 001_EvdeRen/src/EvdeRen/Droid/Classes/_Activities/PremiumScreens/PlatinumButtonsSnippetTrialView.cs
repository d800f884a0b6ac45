/*
 * Premium button panel with a "try" button and a login button. InitUi, called from the base
 * constructor, inflates the layout, binds both buttons, sets upper-case labels and attaches the
 * click handlers. The try button logs a ClickingPremiumBtn event and starts a purchase of
 * PlatinumTrial7OD. The login button only raises LoginBtnClicked for the host to handle. SetPrice
 * is emptied because this panel shows no price. Analytics events from it are tagged with the class
 * "LastSnippet".
 */
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Premium;
using EvdeRen.Purchases;
using Com.Lilarcor.Cheeseknife;
using Action = System.Action;
using EventArgs = System.EventArgs;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
	public class PlatinumButtonsSnippetTrialView : PlatinumButtonsViewBase
	{
		public PlatinumButtonsSnippetTrialView(Context context) : base(context) { }
		public PlatinumButtonsSnippetTrialView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public PlatinumButtonsSnippetTrialView(Context context, IAttributeSet attrs, int defStyle) : base(context,
			attrs, defStyle) { }

		[InjectView(Resource.Id.tryBtn)]
		private Button tryBtn;
		[InjectView(Resource.Id.loginBtn)]
		private Button loginBtn;
			
		/// <summary>
		/// Starts as an empty delegate, so LoginBtn_Click can invoke it without a null check before
		/// the host assigns a handler.
		/// </summary>
		public Action LoginBtnClicked = () => { };
			
		/// <summary>
		/// Runs from the base constructor's Initialize, after dependencies resolve and before the
		/// billing controller exists.
		/// </summary>
		protected override void InitUi()
		{
			var view = LayoutInflater.FromContext(Context).Inflate(Resource.Layout.platinum_buttons_snippet_trial, this);
			Cheeseknife.Inject(this, view);
			tryBtn.Text = Text.Current.ToTry.ToUpper();
			loginBtn.Text = Text.Current.IamEvdeRenUser.ToUpper();

			tryBtn.Click += TryBtn_Click;
			loginBtn.Click += LoginBtn_Click;
		}
			
		protected override void SetPrice(){ }

		private void TryBtn_Click(object sender, EventArgs e)
		{
			// A fast repeat tap is dropped here, so neither the analytics event nor a second
			// purchase fires.
			if (PlatinumBtnClicked(sender)){
				return;
			}

			var parameters = new Dictionary<string, string>{
				{"FromScreen", GetFromScreenName(FromScreen)}, { "Class", GetButtonsClassForAnaltics() }, { "Type", "PlatMonth" }
			};
			AnalyticsService.LogEvent(AnalyticEventEnum.ClickingPremiumBtn, parameters);
				
			// BillController is created on a background work item in the base class; until that
			// finishes it is null and a tap starts no purchase.
			BillController?.Purchase(ProductId.PlatinumTrial7OD);
		}
			
		/// <summary>
		/// Invoked by the base SetFromScreen, so the "showing buttons" event fires each time an
		/// origin is set.
		/// </summary>
		protected override void LogAnalyticEvent(PremiumFromScreenEnum fromScreen)
		{
			var parameters = new Dictionary<string, string> { { "FromScreen", GetFromScreenName(fromScreen) }, { "Class", GetButtonsClassForAnaltics() } };
			AnalyticsService.LogEvent(AnalyticEventEnum.ShowingPremiumButtons, parameters);
		}

		private void LoginBtn_Click(object sender, EventArgs e)
		{
			LoginBtnClicked();
		}

		protected override string GetButtonsClassForAnaltics()
		{
			return "LastSnippet";
		}
	}
}
