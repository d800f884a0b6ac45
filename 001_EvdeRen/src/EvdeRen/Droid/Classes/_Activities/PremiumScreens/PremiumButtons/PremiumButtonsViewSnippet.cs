/*
 * Compact premium buy button that shows a spinner until product prices arrive. Construction
 * inflates and injects its layout and wires the buy click. It then creates and connects a
 * BillingController on a thread-pool thread and subscribes to its price, purchase and billing
 * events. The base class turns those events into UI updates, analytics and its own
 * SuccessfullPurchase event. Until that worker finishes, BillController is null, which the click
 * helper tolerates.
 */
using System;
using System.Collections.Generic;
using Android.BillingClient.Api;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Data;
using Button = Android.Widget.Button;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Classes.Premium.TextFormatters;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using View = Android.Views.View;
using EvdeRen.Premium;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens.PremiumButtons
{
    public class PremiumButtonsViewSnippet : PremiumButtonsViewBase
    {
        public const string TagSnippet = "PremiumButtons";

        [InjectView(Resource.Id.snippet_premium_btn_buy)]
        Button buyBtn;

        [InjectView(Resource.Id.snippet_premium_loading)]
        ProgressBar progressBar;

        IBasePremiumtextFormatter baseTextFormatter;

        public PremiumButtonsViewSnippet(Context context) : base(context)
        {
            Initialize();
        }

        public PremiumButtonsViewSnippet(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumButtonsViewSnippet(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The base constructor has already resolved the shared services, so
            // premiumButtonsHelper is usable here.
            Tag = TagSnippet;
            baseTextFormatter = IoCContainer.Container.Resolve<IBasePremiumtextFormatter>();

            var view = ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(Resource.Layout.premium_buttons_snippet_layout, this);
            Cheeseknife.Inject(this, view);

            progressBar.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.purple_philippine), PorterDuff.Mode.SrcIn);

            buyBtn.Click += BuyBtnBtnClick;
            
            SetupTexts();

            // BillController is assigned off the UI thread. A buy click before this runs passes
            // null, so OneYearBtnClick logs the press but starts no purchase.
            System.Threading.ThreadPool.QueueUserWorkItem((state) =>
            {
                BillController = new BillingController(Context as CustomActivity);
                BillController.Connect();
                BillController.OnAvailableProductsReceived += SetPrice;
                BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
                BillController.PaymentBilled += HandlePaymentBilled;
            });

            // Logs a screen-shown event with the home-screen push source by default. A host can
            // call SetFromScreen again, which records a new source and logs another event.
            SetFromScreen(PremiumFromScreenEnum.FromMobilePublicHomeScreenPush);
        }

        private void SetupTexts()
        {
            buyBtn.Text = Text.Current.UseDiscount;
            buyBtn.SetTextColor(Color.White);
            buyBtn.SetBackgroundResource(Resource.Drawable.button_purple);
        }

        void BuyBtnBtnClick(object sender, EventArgs e)
        {
            // Buys the one-year product chosen by the promo manager and passes the current source
            // for analytics.
            premiumButtonsHelper.OneYearBtnClick(Context, fromScreen, BillController, sender);
        }

        protected override void SetPriceToButtons(IList<ProductDetails> products)
        {
            // Prices are not shown in this view; receiving a non-empty product list only hides the
            // spinner.
            progressBar.Visibility = ViewStates.Gone;
        }
    }
}
