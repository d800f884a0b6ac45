/*
 * Draws three premium plan buttons (month, year, unlimited) and starts a purchase for whichever
 * one is tapped. Init inflates the layout, applies fonts and captions, and wires the clicks. It
 * then builds a BillingController on a thread-pool thread. When the controller reports its
 * products, SetPrice asks the promo manager to fill each price and info label. Product ids, button
 * images and label formatting all go through the promo manager, so it can substitute promotional
 * products for the base ones. A completed purchase is re-raised through this view's own
 * SuccessfullPurchase event.
 */
using System;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using EvdeRen.Purchases;

namespace EvdeRen.Droid
{
    public class PremiumButtonsView : RelativeLayout
    {
        /// <summary>
        /// Stays null until the worker thread queued in Init creates it. Each click handler checks
        /// for null, so a tap made before then does nothing.
        /// </summary>
        public BillingController BillController { get; private set; }
        /// <summary>
        /// Starts with an empty delegate, so raising it works even when nobody has subscribed.
        /// </summary>
        public event Action SuccessfullPurchase = () => { };

        private LinearLayout _oneMonthBtn;
        private LinearLayout _oneYearBtn;
        private LinearLayout _unlimitedBtn;

        private TextView _oneMonthPrice;
        private TextView _oneYearPrice;
        private TextView _unlimitedPrice;

        private TextView _oneMonthInfo;
        private TextView _oneYearInfo;
        private TextView _unlimitedInfo;

        private ImageView _oneYearBtnImage;
        private ImageView _unlimitedBtnImage;

        private IPromoManager _promoManager;
        private Context _context;

        /// <summary>
        /// Xamarin.Android binding constructor, used when the runtime wraps an existing Java peer.
        /// It skips Init, so every field stays null on this path.
        /// </summary>
        public PremiumButtonsView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho) { }

        public PremiumButtonsView(Context context) : base(context)
        {
            Init(context);
        }

        public PremiumButtonsView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init(context);
        }
        
        private void Init(Context context)
        {
            // Kept in its own field because the click handlers and SetPrice pass it to the promo
            // manager.
            _context = context;
            _promoManager = IoCContainer.Container.Resolve<IPromoManager>();
            LayoutInflater inflater = (LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService);
            // With a non-null root, Inflate attaches the inflated views to this layout. That is
            // why FindViewById can find them directly on this view below.
            inflater.Inflate(Resource.Layout.view_premium_buttons, this);
            _oneMonthBtn = FindViewById<LinearLayout>(Resource.Id.onemonth_btn);
            _oneYearBtn = FindViewById<LinearLayout>(Resource.Id.oneyear_btn);
            _unlimitedBtn = FindViewById<LinearLayout>(Resource.Id.unlimited_btn);
            _oneYearBtnImage = FindViewById<ImageView>(Resource.Id.oneyear_logo);
            _unlimitedBtnImage = FindViewById<ImageView>(Resource.Id.unlimited_logo);

            var oneMonthText = FindViewById<TextView>(Resource.Id.onemonth_main_txt);
            var oneYearText = FindViewById<TextView>(Resource.Id.oneyear_main_txt);
            var unlimitedText = FindViewById<TextView>(Resource.Id.unlimited_main_txt);

            _oneMonthPrice = FindViewById<TextView>(Resource.Id.onemonth_price_txt);
            _oneYearPrice = FindViewById<TextView>(Resource.Id.oneyear_price_txt);
            _unlimitedPrice = FindViewById<TextView>(Resource.Id.unlimited_price_txt);

            _oneMonthInfo = FindViewById<TextView>(Resource.Id.onemonth_info_txt);
            _oneYearInfo = FindViewById<TextView>(Resource.Id.oneyear_info_txt);
            _unlimitedInfo = FindViewById<TextView>(Resource.Id.unlimited_info_txt);

            Typeface typeFace = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");
            // Chained assignment gives all three title labels the same medium typeface. The price
            // and info labels get the same font on the next two lines.
            oneMonthText.Typeface = oneYearText.Typeface = unlimitedText.Typeface = typeFace;
            _oneMonthPrice.Typeface = _oneYearPrice.Typeface = _unlimitedPrice.Typeface = typeFace;
            _oneMonthInfo.Typeface = _oneYearInfo.Typeface = _unlimitedInfo.Typeface = typeFace;

            oneMonthText.Text = Text.Current.PremiumMonth;
            oneYearText.Text = Text.Current.PremiumYear;
            unlimitedText.Text = Text.Current.PremiumUlimit;

            
            // Each plan handler logs the click twice, once to general analytics and once through
            // the promo manager. It then buys the id that GetInappProductId maps from the base
            // plan, so a running promotion can swap in a different product.
            _oneMonthBtn.Click += (sender, e) =>
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumOneMonthCTAClicked);
                _promoManager.LogPromoEvent(_context, AnalyticEventEnum.PremiumOneMonthCTAClicked);
                if (BillController != null)
                {
                    BillController.Purchase(_promoManager.GetInappProductId(_context, ProductId.Month));
                }
            };
            _oneYearBtn.Click += (sender, e) =>
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumOneYearCTAClicked);
                _promoManager.LogPromoEvent(_context, AnalyticEventEnum.PremiumOneYearCTAClicked);
                if (BillController != null)
                {
                    BillController.Purchase(_promoManager.GetInappProductId(_context, ProductId.Year));
                }
            };
            _unlimitedBtn.Click += (sender, e) =>
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.PremiumUnlimitedCTAClicked);
                _promoManager.LogPromoEvent(_context, AnalyticEventEnum.PremiumUnlimitedCTAClicked);
                if (BillController != null)
                {
                    BillController.Purchase(_promoManager.GetInappProductId(_context, ProductId.Unlimited));
                }
            };

            // The controller is built and connected off the UI thread. Its callbacks are
            // subscribed only after Connect returns, and the BillController property is visible to
            // the click handlers only once this assignment has run.
            System.Threading.ThreadPool.QueueUserWorkItem (state => 
                {
                    BillController = new BillingController(Context as CustomActivity);
                    BillController.Connect();
                    BillController.OnAvailableProductsReceived += SetPrice;
                    BillController.SuccessfullPurchase += HandleSucessfullPurchase;
                }
            );


            // Runs right away, before billing is ready, because the two images depend only on the
            // promo manager and the context.
            SetupBtnsImage();
        }

        private void SetupBtnsImage()
        {
            _oneYearBtnImage.SetImageResource(_promoManager.GetOneYearBtnImage(_context));
            _unlimitedBtnImage.SetImageResource(_promoManager.GetUnlimitedBtnImage(_context));
        }

        /// <summary>
        /// Relays the billing controller's purchase callback to whoever listens to this view.
        /// </summary>
        void HandleSucessfullPurchase()
        {
            SuccessfullPurchase?.Invoke();
        }

        /// <summary>
        /// Handler for OnAvailableProductsReceived. It maps all three base plans to their promo ids
        /// first, so the info and price labels describe the same products the click handlers will
        /// buy.
        /// </summary>
        public void SetPrice()
        {
            var products = BillController.Products;
            // An empty list is treated like null: no label is changed.
            if (products != null && products.Any())
            {
                ProductId oneMonthProductId = _promoManager.GetInappProductId(_context, ProductId.Month);
                ProductId oneYearProductId = _promoManager.GetInappProductId(_context, ProductId.Year);
                ProductId unlimitedProductId = _promoManager.GetInappProductId(_context, ProductId.Unlimited);

                _promoManager.SetInfoText(_oneMonthInfo, products, oneMonthProductId);
                _promoManager.SetInfoText(_oneYearInfo, products, oneYearProductId);
                _promoManager.SetInfoText(_unlimitedInfo, products, unlimitedProductId);

                _promoManager.SetPriceText(_oneMonthPrice, products, oneMonthProductId);
                _promoManager.SetPriceText(_oneYearPrice, products, oneYearProductId);
                _promoManager.SetPriceText(_unlimitedPrice, products, unlimitedProductId);
            }
            else
            {
                // Both the null case and the empty case are reported with a synthetic
                // NullReferenceException, so the failure shows up in error reports without being
                // thrown.
                IoCContainer.Container.Resolve<ILogger>().Report(new NullReferenceException(), "PremiumButtonsView::SetPrice, BillingController::Products = null");
            }
        }
    }
}
