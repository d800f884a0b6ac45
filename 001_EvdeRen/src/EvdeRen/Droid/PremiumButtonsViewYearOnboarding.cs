/*
 * Shows one buy button for the one-year subscription on an onboarding premium screen, with a
 * spinner that stays until prices arrive. Each constructor inflates the layout into this view and
 * binds the button and spinner. It then creates a billing controller on a thread-pool thread and
 * subscribes it to product, purchase and payment events. When products are received,
 * SetPriceToButtons builds a price text that sets twelve monthly payments against the yearly
 * price, then hides the spinner. A click passes the purchase to the shared helper along with the
 * controller and the screen the user came from.
 */
using Android.BillingClient.Api;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Droid.Classes._Activities.PremiumScreens;
using EvdeRen.Droid.Classes.Premium.TextFormatters;
using EvdeRen.Logic;
using EvdeRen.Premium;
using EvdeRen.Purchases;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace EvdeRen.Droid
{
    public class PremiumButtonsViewYearOnboarding : PremiumButtonsViewBase
    {
        [InjectView(Resource.Id.premium_button_year_buy_btn)]
        private Button buyBtn;

        [InjectView(Resource.Id.premium_button_progress_bar)]
        private ProgressBar progressBar;

        private IBasePremiumtextFormatter baseTextFormatter;

        public PremiumButtonsViewYearOnboarding(Context context) : base(context)
        {
            Initialize();
        }

        public PremiumButtonsViewYearOnboarding(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumButtonsViewYearOnboarding(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private new void Initialize()
        {
            // The formatter is resolved before the billing work is queued, because
            // SetPriceToButtons depends on it.
            baseTextFormatter = IoCContainer.Container.Resolve<IBasePremiumtextFormatter>();
            // Inflating with this as the root attaches the layout to this view, so the lookups
            // that follow can find its ids.
            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.premium_button_view_year_onboarding, this);
            // Binding fills buyBtn and progressBar, and both are used in the next lines.
            Cheeseknife.Inject(this, view);
            progressBar.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.splitterColorThird),
                Android.Graphics.PorterDuff.Mode.SrcIn);
            buyBtn.Click += BuyBtnBtnClick;            
            SetupTexts();
            // BillController is assigned only once this work item runs, so it stays unset until
            // then; the event handlers are attached only after Connect has been called.
            ThreadPool.QueueUserWorkItem(state =>
            {
                BillController = new BillingController(Context as CustomActivity);
                BillController.Connect();
                BillController.OnAvailableProductsReceived += SetPrice;
                BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
                BillController.PaymentBilled += HandlePaymentBilled;
            });
        }

        private void SetupTexts()
        {
            var typeFace = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
            buyBtn.Typeface = typeFace;
        }

        private void BuyBtnBtnClick(object sender, EventArgs e)
        {
            premiumButtonsHelper.OneYearBtnClick(Context, fromScreen, BillController, sender);
        }

        protected override void SetPriceToButtons(IList<ProductDetails> products)
        {
            var yearProductID = priceDiscriminationManager.GetProductId(ProductId.OneYear);
            var oneMonthProductId = priceDiscriminationManager.GetProductId(ProductId.OneMonth);
            var yearProduct = products.FirstOrDefault(p => p.ProductId == yearProductID.GetName());
            var oneMonthProduct = products.FirstOrDefault(p => p.ProductId == oneMonthProductId.GetName());
            string defaultPriceFormat = Data.Text.Current.PriceForYear;

            // The monthly price times twelve is rounded to a whole number, giving the price the
            // year would cost if paid monthly. For example, 4.99 × 12 = 59.88 becomes 60. ToEven
            // matters only at exact halves, where 58.5 becomes 58.
            var oldYearPriceProduct = Math.Round(baseTextFormatter.GetPriceFromProduct(oneMonthProduct) * 12, MidpointRounding.ToEven);

            var priceForYear = baseTextFormatter.ParsePriceFromGpProduct(yearProduct);
            // With the example above, this gives "&60&" followed by the parsed yearly price. The
            // result goes into placeholder {0} of the PriceForYear text, and the
            // ampersand-delimited result is what SetFormattedText receives.
            string spannableTextFormat = string.Format("&{0}&{1}", oldYearPriceProduct, priceForYear);
            string priceString = string.Format(defaultPriceFormat, spannableTextFormat);

            premiumButtonsHelper.SetFormattedText(buyBtn, priceString, false);

            // The spinner is hidden only here, so it keeps spinning if no product list ever
            // arrives.
            progressBar.Visibility = Android.Views.ViewStates.Gone;
        }
    }
}
