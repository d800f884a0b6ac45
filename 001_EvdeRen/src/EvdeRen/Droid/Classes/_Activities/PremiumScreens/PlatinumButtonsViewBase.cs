/*
 * Base layout for the premium purchase buttons. Construction resolves the analytics service and
 * pitch factory from the IoC container, then lets the subclass build its UI through InitUi. It
 * then creates, connects and subscribes a BillingController on a thread-pool thread. Billing
 * callbacks route to SetPrice when products arrive, to the public SuccessfullPurchase and
 * UserCanceled events, and to a PaymentBilled analytics event. Subclasses override InitUi,
 * SetPrice, LogAnalyticEvent and the analytics class name. The host should call SetFromScreen so
 * later events carry the right origin.
 */
using System;
using System.Linq;
using Android.BillingClient.Api;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Classes.Premium;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Premium;
using EvdeRen.Purchases;
using Com.Lilarcor.Cheeseknife;
using Java.Lang;
using LogLevel = Android.Util.LogLevel;
using Action = System.Action;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
	public class PlatinumButtonsViewBase : RelativeLayout
	{
		protected IPlatinumPitchFactory PlatinumPitchFactory;
		protected IAnalyticsService AnalyticsService;
		public BillingController BillController { get; private set; }
		protected PremiumFromScreenEnum FromScreen;

		public PlatinumButtonsViewBase(Context context) : base(context)
		{ Initialize(); }

		public PlatinumButtonsViewBase(Context context, IAttributeSet attrs) : base(context, attrs)
		{ Initialize(); }

		public PlatinumButtonsViewBase(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{ Initialize(); }
			
		/// <summary>
		/// Order matters: services are resolved before the virtual InitUi so overrides can use
		/// them, and billing starts last. InitUi runs inside the base constructor, before any
		/// subclass constructor body.
		/// </summary>
		private void Initialize()
		{
			ResolveDependencies();
			InitUi();
			InitBillingController();
		}
			
		protected virtual void ResolveDependencies()
		{
			PlatinumPitchFactory = IoCContainer.Container.Resolve<IPlatinumPitchFactory>();
			AnalyticsService = IoCContainer.Container.Resolve<IAnalyticsService>();
		}
			
		protected virtual void InitUi(){ }
			
		private void InitBillingController(){
			// BillController stays null until this work item runs. Context is passed through an
			// "as" cast, so a context that is not a CustomActivity reaches the controller as null.
			// Connect is called before the handlers are attached.
			System.Threading.ThreadPool.QueueUserWorkItem(state =>
			{
				BillController = new BillingController(Context as CustomActivity);
				BillController.Connect();
				BillController.OnAvailableProductsReceived += SetPrice;
				BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
				BillController.PaymentBilled += PaymentBilled;
				BillController.UserCancelled += HandleUserCanceled;
			});
		}

		/// <summary>
		/// Both public events start with an empty handler, so raising them needs no null check when
		/// nobody subscribed.
		/// </summary>
		public event Action SuccessfullPurchase = () => { };

		private void HandleUserCanceled()
		{
		    this.UserCanceled();
		}

		public event Action UserCanceled = () => { };

		/// <summary>
		/// Uses whatever FromScreen holds; if SetFromScreen was never called, that is the enum's
		/// default value.
		/// </summary>
		protected void PaymentBilled(string price, string productId)
		{
			var parameters = new System.Collections.Generic.Dictionary<string, string>
			{
				{"FromScreen", GetFromScreenName(this.FromScreen)},
				{"Class", GetButtonsClassForAnaltics()},
				{"Type", GetButtonType(productId)},
				{"Price", price},
				{"ProductId", productId}
			};

			AnalyticsService.LogEvent(AnalyticEventEnum.PaymentBilled, parameters);
		}
			
		/// <summary>
		/// Maps literal store product id strings to button-type labels, several ids sharing one
		/// label; any other id yields a descriptive text instead of throwing.
		/// </summary>
		private string GetButtonType(string productId)
		{
			switch (productId)
			{
				case "com.torrovan.evderen.material.premium.month.2016":
					return "PremMonth";
				case "com.torrovan.evderen.material.premium.year.2016":
				case "com.torrovan.evderen.material.premium.year.4day.2016":
				case "com.torrovan.evderen.material.premium.year.snippet.2016":
					return "PremYear";
				case "com.torrovan.evderen.material.premium.unlim.wallet.2016":
				case "com.torrovan.evderen.material.premium.unlim.sale.2016":
					return "PremUnlim";
				case "com.torrovan.evderen.material.platinum.month.2016":
					return "PlatMonth";
				case "com.torrovan.evderen.material.platinum.month.trial7.2016":
					return "PlatMonthTrial";
				case "com.torrovan.evderen.material.platinum.year.2016":
				case "com.torrovan.evderen.material.platinum.forpremium.2016":
					return "PlatYear";
				default:
					return "Unknown button type. Please see PremiumButtonsViewBase, GetButtonType method";
			}
		}
			 
		/// <summary>
		/// Subclasses return their own tag; the base text marks events sent from a subclass that
		/// did not override it.
		/// </summary>
		protected virtual string GetButtonsClassForAnaltics()
		{
			return "Wrong Class, override GetButtonsClassForAnalytics method in inherited classes";
		}

        protected virtual void SetPrice(){ }

		protected virtual void HandleSuccessfullPurchase()
		{
			SuccessfullPurchase();
		}
		
		/// <summary>
		/// Matches on the product's store name from GetName and returns null when the list has no
		/// such product.
		/// </summary>
		protected ProductDetails GetProduct(System.Collections.Generic.IList<ProductDetails> products, EvdeRen.Purchases.ProductId productId)
		{
		    return products.FirstOrDefault(p => p.ProductId.Equals(productId.GetName()));
		}

		/// <summary>
		/// Stores the origin for later payment events and immediately logs the subclass's "shown"
		/// event through LogAnalyticEvent.
		/// </summary>
		public void SetFromScreen(PremiumFromScreenEnum fromScreen)
		{
			this.FromScreen = fromScreen;
			LogAnalyticEvent(this.FromScreen);
		}
			
		protected virtual void LogAnalyticEvent(PremiumFromScreenEnum fromScreen){ }

		/// <summary>
		/// True means ClickHelper judged this a fast repeat click, and the caller should ignore it.
		/// </summary>
		protected bool PlatinumBtnClicked(object sender)
		{
			if (ClickHelper.PreventFastDoubleClick(sender))
			{
				return true;
			}
			return false;
		}

		protected string GetFromScreenName(PremiumFromScreenEnum fromScreen)
		{
			return PaymentAnalyticsHelper.GetFromScreenName(fromScreen);
		}
	}
}
