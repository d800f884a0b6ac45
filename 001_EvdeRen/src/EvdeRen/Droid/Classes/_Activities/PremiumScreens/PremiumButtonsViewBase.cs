/*
 * Base layout for the premium purchase button views: it resolves shared services on construction
 * and relays billing-controller events. Subclasses assign BillController, subscribe SetPrice,
 * HandleSuccessfullPurchase and HandlePaymentBilled to it, and override SetPriceToButtons. Hosts
 * listen to NoInternet and SuccessfullPurchase. fromScreen is set through SetFromScreen and tags
 * every analytics event sent from here.
 */
using Android.BillingClient.Api;
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using System.Collections.Generic;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Promo;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Premium;
using System.Linq;
using Android.App;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    public class PremiumButtonsViewBase : RelativeLayout
    {
        protected IPromoManager promoManager;
        protected ICurrencyService currencyService;
        protected IAnalyticsService analyticService;
        protected IAbTestingService abTestingService;
        protected IPriceDiscriminationManager priceDiscriminationManager;
        protected ISaleService saleService;
        protected IPremiumButtonsViewHelper premiumButtonsHelper;
        protected IAndroidUtils androidUtils;
        protected PremiumFromScreenEnum fromScreen;

        /// <summary>
        /// Empty default handlers let these events be raised with no subscribers.
        /// </summary>
        public event Action NoInternet = delegate { };
        public event Action SuccessfullPurchase = delegate { };

        /// <summary>
        /// Set only by subclasses, and null until they do.
        /// </summary>
        public BillingController BillController { get; protected set; }

        /// <summary>
        /// Three view constructors let the view be built in code or inflated from XML. Each one
        /// resolves dependencies before any subclass constructor body runs.
        /// </summary>
        public PremiumButtonsViewBase(Context context) : base(context)
        {
            Initialize();
        }

        public PremiumButtonsViewBase(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumButtonsViewBase(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            ResolveDependencies();
        }

        private void ResolveDependencies()
        {
            currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            promoManager = IoCContainer.Container.Resolve<IPromoManager>();
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();
            abTestingService = IoCContainer.Container.Resolve<IAbTestingService>();
            saleService = IoCContainer.Container.Resolve<ISaleService>();
            priceDiscriminationManager = IoCContainer.Container.Resolve<IPriceDiscriminationManager>();
            premiumButtonsHelper = IoCContainer.Container.Resolve<IPremiumButtonsViewHelper>();
            androidUtils = IoCContainer.Container.Resolve<IAndroidUtils>();
        }

        /// <summary>
        /// Stores the source and logs a screen-shown event on every call, so two calls produce two
        /// events.
        /// </summary>
        public void SetFromScreen(PremiumFromScreenEnum fromScreen)
        {
            this.fromScreen = fromScreen;
            premiumButtonsHelper.LogPremiumScreenShownEvent(Context, fromScreen);
        }

        /// <summary>
        /// Context must be a CustomActivity. The work is posted to its UI thread because
        /// SetPriceToButtons updates views.
        /// </summary>
        protected void SetPrice()
        {
            ((Activity)(Context as CustomActivity)).RunOnUiThread(() =>
            {
                var products = BillController.Products;

                // A non-empty list fills the buttons. A null or empty list raises NoInternet only
                // when no network is available; otherwise nothing happens.
                if (products != null && products.Any())
                {
                    SetPriceToButtons(products);
                }
                else
                {
                    if (!androidUtils.IsNetworkAvailable(Context))
                    {
                        NoInternet();
                    }
                }
            });
        }

        protected virtual void SetPriceToButtons(IList<ProductDetails> products)
        {
            // Subclasses that subscribe SetPrice must override this, because the base version
            // throws.
            throw new Exception("You should override this method, whenever you use it");
        }

        protected void HandleSuccessfullPurchase()
        {
            SuccessfullPurchase();
        }

        protected void HandlePaymentBilled(string price, string productId)
        {
            premiumButtonsHelper.HandlePaymentBilled(Context, fromScreen, price, productId);
        }
    }
}
