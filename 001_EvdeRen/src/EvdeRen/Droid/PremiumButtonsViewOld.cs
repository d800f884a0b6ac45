/*
 * Shows the plain, non-promo version of the three premium buttons and starts a purchase from them.
 * Init logs that the view was shown, inflates the layout, sets fonts and titles, and wires the
 * click handlers. It then creates a BillingController on a thread-pool thread. When products
 * arrive, SetPrice adds each plan's store price under its title. Purchases always use the base
 * ProductId values directly, with no promo mapping, and success is re-raised through
 * SuccessfullPurchase.
 */
using Android.BillingClient.Api;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Purchases;

namespace EvdeRen.Droid
{
    public class PremiumButtonsViewOld : RelativeLayout
    {
        /// <summary>
        /// Null until the queued worker has run. The click handlers skip the purchase while it is
        /// null.
        /// </summary>
        public BillingController BillController { get; private set; }
        public event Action SuccessfullPurchase = () => { };

        private Button _oneMonthBtn;
        private Button _oneYearBtn;
        private Button _unlimitedBtn;

        /// <summary>
        /// Binding constructor for wrapping an existing Java peer; Init does not run here.
        /// </summary>
        public PremiumButtonsViewOld(IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho) { }

        public PremiumButtonsViewOld(Context context) : base(context)
        {
            Init();
        }

        public PremiumButtonsViewOld(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        private void Init()
        {
            // Logged on every construction, before the layout is inflated.
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumButtonsOldShown);
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            inflater.Inflate(Resource.Layout.view_premium_buttons_old, this);
            _oneMonthBtn = FindViewById<Button>(Resource.Id.onemonth_btn);
            _oneYearBtn = FindViewById<Button>(Resource.Id.oneyear_btn);
            _unlimitedBtn = FindViewById<Button>(Resource.Id.unlimited_btn);
            TextView subscriptionDescriptionTxt = FindViewById<TextView>(Resource.Id.subscription_description);

            var typeFace = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");

            _oneMonthBtn.Typeface = _oneYearBtn.Typeface = subscriptionDescriptionTxt.Typeface = _unlimitedBtn.Typeface = typeFace;

            // Each title ends with a newline so the label already has two lines. SetPrice later
            // rebuilds it as title, newline, price.
            _oneMonthBtn.Text = Text.Current.Month +"\n";
            _oneYearBtn.Text = Text.Current.PremiumYear + "\n";
            _unlimitedBtn.Text = Text.Current.PremiumUlimit +"\n";

            _oneMonthBtn.Click += (sender, e) =>
            {
                // If the helper reports a repeated quick tap, the handler returns before logging
                // or buying.
                if (ClickHelper.PreventFastDoubleClick(sender))
                {
                    return;
                }

                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumOneMonthCTAClicked);
                if (BillController != null)
                {
                    // Buys the base monthly product directly; no promo id is substituted here.
                    BillController.Purchase(ProductId.Month);
                }
            };
            _oneYearBtn.Click += (sender, e) =>
            {
                if (ClickHelper.PreventFastDoubleClick(sender))
                {
                    return;
                }

                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumOneYearCTAClicked);
                if (BillController != null)
                {
                    BillController.Purchase(ProductId.Year);
                }
            };
            _unlimitedBtn.Click += (sender, e) =>
            {
                if (ClickHelper.PreventFastDoubleClick(sender))
                {
                    return;
                }

                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumUnlimitedCTAClicked);
                if (BillController != null)
                {
                    BillController.Purchase(ProductId.Unlimited);
                }
            };

            System.Threading.ThreadPool.QueueUserWorkItem (state => 
                {
                    BillController = new BillingController(Context as CustomActivity);
                    BillController.Connect();
                    // The lambda reads the Products property at the moment the callback fires, not
                    // when the handler is subscribed.
                    BillController.OnAvailableProductsReceived += () => SetPrice(BillController.Products);
                    BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
                }
            );
        }

        /// <summary>
        /// A null or empty list leaves the labels as they are. Otherwise all three base product ids
        /// must be in the list, since First throws when no element matches.
        /// </summary>
        public void SetPrice(IList<ProductDetails> products)
        {
            if (products != null && products.Any())
            {
                var oneMonthProduct = products.First(p => p.ProductId == ProductId.Month.GetName());
                var oneYearProduct = products.First(p => p.ProductId == ProductId.Year.GetName());
                var unlimitedProduct = products.First(p => p.ProductId == ProductId.Unlimited.GetName());

                // For example, the month button becomes its title, a line break, then the price
                // that Price() returns for the monthly product.
                _oneMonthBtn.Text = Text.Current.Month + "\n" + oneMonthProduct.Price();
                _oneYearBtn.Text = Text.Current.PremiumYear + "\n" + oneYearProduct.Price();
                _unlimitedBtn.Text = Text.Current.PremiumUlimit + "\n" + unlimitedProduct.Price();
            }
        }

        /// <summary>
        /// Forwards the controller's success callback to this view's subscribers.
        /// </summary>
        void HandleSuccessfullPurchase()
        {
            SuccessfullPurchase?.Invoke();
        }
    }
}
