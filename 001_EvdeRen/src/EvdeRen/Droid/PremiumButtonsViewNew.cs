/*
 * Two premium purchase views built on PremiumButtonsViewBase, which supplies BillController,
 * promoManager, premiumButtonsHelper, fromScreen, SetPrice and the purchase handlers.
 * PremiumButtonsViewCarousel has one buy button whose plan follows a three-position toggle.
 * PremiumButtonsViewNew has a separate button for each plan. Both inject their views with
 * Cheeseknife, tint the loading spinners, and set fonts. Both then create and connect a
 * BillingController on a thread-pool thread, subscribing SetPrice, HandleSuccessfullPurchase and
 * HandlePaymentBilled. Each overrides SetPriceToButtons: it maps the base plans to promo product
 * ids, writes price and info text through the helper, and hides the spinners once prices exist.
 */
using System;
using System.Threading;
using Android.Animation;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Droid.Classes._Activities.PremiumScreens;
using Animators = EvdeRen.Droid.Classes._Activities.PremiumScreens.Animators;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using Com.Lilarcor.Cheeseknife;
using System.Collections.Generic;
using Android.BillingClient.Api;
using Android.Graphics;
using EvdeRen.Purchases;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Toggle positions map to plans as Left = month, Middle = year, Right = unlimited. Any other
    /// value falls back to year.
    /// </summary>
    public class PremiumButtonsViewCarousel :  PremiumButtonsViewBase
    {
        /// <summary>
        /// Injected by Cheeseknife.Inject in Initialize, so this field and the other injected
        /// fields are null until then.
        /// </summary>
        [InjectView(Resource.Id.buy_btn)]
        private Button buyBtn;
        private ValueAnimator buyBtnTextAnimator;

        [InjectView(Resource.Id.carousel_info_txt)]
        private TextView infoTxt;
        private ValueAnimator infoTxtAnimator;

        [InjectView(Resource.Id.tag_txt)]
        private TextView tagTxt;
        
        [InjectView(Resource.Id.single_progress)]
        private ProgressBar progressBar;

        [InjectView(Resource.Id.toogle_state)]
        private Premium.PremiumToggleState toggleState;

        /// <summary>
        /// Starts on Middle, so before the user touches the toggle, the buy button and prices refer
        /// to the yearly plan.
        /// </summary>
        private Premium.ToggleState currentState = Premium.ToggleState.Middle;

        public PremiumButtonsViewCarousel(Context context) : base(context)
        {
            Initialize();
        }

        public PremiumButtonsViewCarousel(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumButtonsViewCarousel(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs,
            defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            var layoutInflater = (LayoutInflater) Context.GetSystemService(Context.LayoutInflaterService);
            var view = layoutInflater.Inflate(Resource.Layout.view_premium_buttons_carousel, this);
            // Must run before anything below, since every injected field is used right after.
            Cheeseknife.Inject(this, view);
            
            // Tints the indeterminate spinner gray. The spinner stays visible until
            // SetPriceToButtons hides it.
            progressBar.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.Gray1), PorterDuff.Mode.SrcIn);

            SetupAnimators();
            // Subscribed before billing starts, so a toggle change made while prices are still
            // loading updates currentState.
            toggleState.ToggleStateSelected += OnToggleStateSelected;
            SetupTexts();

            buyBtn.Click += BuyBtnBtnClick;
            
            // Same worker-thread setup as PremiumButtonsViewNew. Until this runs, BillController
            // is null when a click passes it to the helper.
            ThreadPool.QueueUserWorkItem(state =>
            {
                BillController = new BillingController(Context as CustomActivity);
                BillController.Connect();
                BillController.OnAvailableProductsReceived += SetPrice;
                BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
                BillController.PaymentBilled += HandlePaymentBilled;
            });
        }

        /// <summary>
        /// Stores the new position, then calls the inherited SetPrice so the buy button and info
        /// text switch to the chosen plan.
        /// </summary>
        private void OnToggleStateSelected(Premium.ToggleState state)
        {
            currentState = state;
            SetPrice();
        }

        /// <summary>
        /// Both animators run for 300 ms. The button animator produces values from 0 to 20 and the
        /// info animator from 0 to 14; each value goes to its listener, which is bound to the
        /// matching view.
        /// </summary>
        private void SetupAnimators()
        {
            buyBtnTextAnimator = ValueAnimator.OfFloat(0f, 20f);
            buyBtnTextAnimator.SetDuration(300);
            buyBtnTextAnimator.AddUpdateListener(new BuyBtnTextAnimatorListener(buyBtn));
            
            infoTxtAnimator = ValueAnimator.OfFloat(0f, 14f);
            infoTxtAnimator.SetDuration(300);
            infoTxtAnimator.AddUpdateListener(new Animators.InfoTxtAnimatorListener(infoTxt));
        }

        private void SetupTexts()
        {
            var typeFaceBold = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");

            buyBtn.Typeface = typeFaceBold;

            var typeFaceRegular = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");

            infoTxt.Typeface = typeFaceRegular;
            tagTxt.Typeface = typeFaceRegular;
            // The single tag label is hidden here and never shown again in this class.
            tagTxt.Visibility = ViewStates.Gone;

            // The order month, year, unlimited matches the Left, Middle, Right mapping used for
            // clicks and prices.
            toggleState.SetTopTexts(Text.Current.PremiumMonth, Text.Current.PremiumYear, Text.Current.PremiumUlimit);
        }

        /// <summary>
        /// Sends the tap to the helper's handler for the plan at the current toggle position,
        /// passing the sender along with the screen and controller.
        /// </summary>
        private void BuyBtnBtnClick(object sender, EventArgs e)
        {
            switch (currentState)
            {
                case Premium.ToggleState.Left:
                    premiumButtonsHelper.OneMonthBtnClick(Context, fromScreen, BillController, sender);
                    break;
                case Premium.ToggleState.Middle:
                    premiumButtonsHelper.OneYearBtnClick(Context, fromScreen, BillController, sender);
                    break;
                case Premium.ToggleState.Right:
                    premiumButtonsHelper.UnlimitedBtnClick(Context, fromScreen, BillController, sender);
                    break;
                default:
                    premiumButtonsHelper.OneYearBtnClick(Context, fromScreen, BillController, sender);
                    break;
            }
        }
        
        /// <summary>
        /// Only the plan at the current toggle position is priced. For example, with the toggle on
        /// Right, the button and info text show the promo-mapped unlimited product.
        /// </summary>
        protected override void SetPriceToButtons(IList<ProductDetails> products)
        {
            ProductId productId;
            switch (currentState)
            {
                case Premium.ToggleState.Left: productId = promoManager.GetInappProductId(Context, ProductId.Month);
                    break;
                case Premium.ToggleState.Middle:
                    productId = promoManager.GetInappProductId(Context, ProductId.Year);
                    break;
                case Premium.ToggleState.Right: productId = promoManager.GetInappProductId(Context, ProductId.Unlimited);
                    break;
                default: productId = promoManager.GetInappProductId(Context, ProductId.Year);
                    break;
            }

            premiumButtonsHelper.SetFormattedText(buyBtn, promoManager.GetPriceText(products, productId));
            string infoText = promoManager.GetInfoText(products, productId);
            premiumButtonsHelper.SetFormattedText(infoTxt, infoText);
            
            progressBar.Visibility = ViewStates.Gone;
            // The animators are restarted on every price update, including each toggle change, not
            // only on the first load.
            infoTxtAnimator.Start();
            buyBtnTextAnimator.Start();
            
            // The promo manager must return at least three entries. Indexes 0, 1 and 2 fill the
            // left, middle and right captions under the toggle.
            string[] texts = promoManager.GetCarouselBotTexts(products);
            toggleState.SetBottomTexts(texts[0], texts[1], texts[2]);
        }
    }
    
    public class PremiumButtonsViewNew : PremiumButtonsViewBase
    {
        [InjectView(Resource.Id.onemonth_btn)]
        private Button oneMonthBtn;
        [InjectView(Resource.Id.oneyear_btn)]
        private Button oneYearBtn;
        [InjectView(Resource.Id.unlimited_btn)]
        private Button unlimitedBtn;
        [InjectView(Resource.Id.onemonth_info_txt)]
        private TextView oneMonthInfo;
        [InjectView(Resource.Id.oneyear_info_txt)]
        private TextView oneYearInfo;
        [InjectView(Resource.Id.unlimited_info_txt)]
        private TextView unlimitedInfo;

        [InjectView(Resource.Id.onemonth_tag_txt)]
        private TextView oneMonthTag;
        [InjectView(Resource.Id.unlimited_tag_txt)]
        private TextView unlimitedTag;

        [InjectView(Resource.Id.onemonth_progress)]
        private ProgressBar progressBarOneMonth;
        [InjectView(Resource.Id.oneyear_progress)]
        private ProgressBar progressBarOneYear;
        [InjectView(Resource.Id.unlimited_progress)]
        private ProgressBar progressBarUnlimited;

        public PremiumButtonsViewNew(Context context) : base(context)
        {
            Initialize();
        }
        
        public PremiumButtonsViewNew(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        public PremiumButtonsViewNew(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }
        
        /// <summary>
        /// The layout id comes from the promo manager, so the inflated layout must contain every
        /// view id injected above.
        /// </summary>
        void Initialize()
        {
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            var view = inflater.Inflate(promoManager.GetNewPremiumLayoutId(Context), this);
            Cheeseknife.Inject(this, view);
            
            progressBarOneMonth.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.Gray1), PorterDuff.Mode.SrcIn);
            progressBarOneYear.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.Gray1), PorterDuff.Mode.SrcIn);
            progressBarUnlimited.IndeterminateDrawable.SetColorFilter(Resources.GetColor(Resource.Color.Gray1), PorterDuff.Mode.SrcIn);

            SetupTexts();

            oneMonthBtn.Click += OneMonthBtnClick;
            oneYearBtn.Click += OneYearBtnClick;
            unlimitedBtn.Click += UnlimitedBtnClick;

            ThreadPool.QueueUserWorkItem(state =>
            {
                BillController = new BillingController(Context as CustomActivity);
                BillController.Connect();
                BillController.OnAvailableProductsReceived += SetPrice;
                BillController.SuccessfullPurchase += HandleSuccessfullPurchase;
                BillController.PaymentBilled += HandlePaymentBilled;
            });
        }
        
        /// <summary>
        /// Fills all three buttons at once, because each button shows its own plan's price no
        /// matter which one was tapped.
        /// </summary>
        protected override void SetPriceToButtons(IList<ProductDetails> products)
        {
            ProductId oneMonthProductId = promoManager.GetInappProductId(Context, ProductId.Month);
            ProductId oneYearProductId = promoManager.GetInappProductId(Context, ProductId.Year);
            ProductId unlimitedProductId = promoManager.GetInappProductId(Context, ProductId.Unlimited);
            
            string priceOneMonth = promoManager.GetPriceText(products, oneMonthProductId);
            string priceYearMonth = promoManager.GetPriceText(products, oneYearProductId);
            string priceUnlimited = promoManager.GetPriceText(products, unlimitedProductId);
            
            // The plain price text is written first, then replaced by the helper's formatted
            // version of the same string on the next block.
            oneMonthBtn.Text = priceOneMonth;
            oneYearBtn.Text = priceYearMonth;
            unlimitedBtn.Text = priceUnlimited;
           
            premiumButtonsHelper.SetFormattedText(oneMonthBtn, promoManager.GetPriceText(products, oneMonthProductId));
            premiumButtonsHelper.SetFormattedText(oneYearBtn, promoManager.GetPriceText(products, oneYearProductId));
            premiumButtonsHelper.SetFormattedText(unlimitedBtn, promoManager.GetPriceText(products, unlimitedProductId));
          
            string infoTextOneMonth = promoManager.GetInfoText(products, oneMonthProductId);
            string infoTextYearMonth = promoManager.GetInfoText(products, oneYearProductId);
            string infoTextUnlimited = promoManager.GetInfoText(products, unlimitedProductId);
            
            premiumButtonsHelper.SetFormattedText(oneMonthInfo, infoTextOneMonth);
            premiumButtonsHelper.SetFormattedText(oneYearInfo, infoTextYearMonth);
            premiumButtonsHelper.SetFormattedText(unlimitedInfo, infoTextUnlimited);
            
            // Hides the three spinners together once every label has been filled.
            progressBarOneMonth.Visibility = progressBarOneYear.Visibility = progressBarUnlimited.Visibility = ViewStates.Gone;
        }

        private void SetupTexts()
        {
            var typefaceBold = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
            
            oneMonthBtn.Typeface = oneYearBtn.Typeface = unlimitedBtn.Typeface = typefaceBold;

            var typefaceRegular = TypeFaces.GetTypeFace(Context, "Roboto-Regular.ttf");
            oneMonthInfo.Typeface = oneYearInfo.Typeface = unlimitedInfo.Typeface = typefaceRegular;
            oneMonthTag.Typeface = unlimitedTag.Typeface = typefaceRegular;
            
            oneMonthTag.Text = promoManager.GetOneMonthTagText(Context);
            unlimitedTag.Text = promoManager.GetUnlimitedTagText(Context);

            // A tag is shown only when the promo manager returned text for it. A null or empty
            // string hides it.
            oneMonthTag.Visibility = string.IsNullOrEmpty(oneMonthTag.Text) ? ViewStates.Gone : ViewStates.Visible;
            unlimitedTag.Visibility = string.IsNullOrEmpty(unlimitedTag.Text) ? ViewStates.Gone : ViewStates.Visible;
        }
        
        /// <summary>
        /// The three handlers differ only in which helper method they call; each passes the current
        /// BillController, which may still be null.
        /// </summary>
        private void OneMonthBtnClick(object sender, EventArgs e)
        {
            premiumButtonsHelper.OneMonthBtnClick(Context, fromScreen, BillController, sender);
        }
    
        private void OneYearBtnClick(object sender, EventArgs e)
        {
            premiumButtonsHelper.OneYearBtnClick(Context, fromScreen, BillController, sender);
        }
    
        private void UnlimitedBtnClick(object sender, EventArgs e)
        {
            premiumButtonsHelper.UnlimitedBtnClick(Context, fromScreen, BillController, sender);
        }
    }
}
