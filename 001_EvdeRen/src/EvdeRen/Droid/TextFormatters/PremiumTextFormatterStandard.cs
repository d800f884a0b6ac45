/*
 * Builds premium-screen price and info strings for the standard configuration, meaning no wallet
 * promo, no sale title and no regular sale (see `IsForConfiguration`). Each method looks up the
 * requested product in the billing `ProductDetails` list and returns an empty string when it is
 * missing. Price parsing, currency formatting, discount calculation and strike-through styling
 * come from `BasePremiumTextFormatter`. Per-month button prices also go through the March test
 * helper with the user's test group.
 */
using Android.BillingClient.Api;
using Android.Content;
using Android.Text;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Droid.Classes.Premium.TextFormatters;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Data;
using Logic.ABTesting;
using Logic.HalloweenSale;
using Logic.SaleSpace;
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Droid.Classes.Premium.Experiments;

namespace EvdeRen.Droid.TextFormatters
{
    public class PremiumTextFormatterStandard : BasePremiumTextFormatter, IPremiumTextFormatter
    {
        private const String Tag = nameof(PremiumTextFormatterStandard);
        private readonly IAbTestingService abTestingService;
        private readonly ICurrencyService currencyService;
        private readonly IHalloweenSaleManager halloweenSaleManager;
        private readonly ISaleService saleService;
        private readonly ISaleManager saleManager;

        public PremiumTextFormatterStandard(
            IAbTestingService abTestingService,
            ICurrencyService currencyService,
            IAmountParser amountParser,
            IHalloweenSaleManager halloweenSaleManager,
            IAndroidUtils androidUtils,
            ISaleService saleService,
            ISaleManager saleManager,
            IPriceDiscriminationManager priceDiscriminationManager)
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.saleManager = saleManager;
            this.saleService = saleService;
            this.halloweenSaleManager = halloweenSaleManager;
            this.currencyService = currencyService;
            this.abTestingService = abTestingService;
        }

        /// <summary>
        /// The promo manager uses this flag to pick this formatter out of all registered ones. It
        /// is true only when the inherited wallet check is false and both sale flags are off.
        /// </summary>
        public Boolean IsForConfiguration => !IsWalletPromoEnabled() && !saleService.NeedShowSale && !saleManager.IsSaleEnabled();

        /// <summary>
        /// Returns the full store price inserted into a period-specific template. TRIAL, ids not
        /// listed and products missing from the list all yield an empty string.
        /// </summary>
        public String FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId productId)
        {
            abTestingService.GetTestGroupForUserMarch2017();
            String text = String.Empty;
            var product = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (product == null)
            {
                return text;
            }
            switch (productId)
            {
                case ProductId.MONTH:
                case ProductId.MONTH_NEW_PRICE_WITHOUT_TRIAL:
                case ProductId.MONTH_REGULAR_SALE_BUNDLE:
                    text = String.Format(Data.Text.Current.PriceForMonth, ParsePriceFromGpProduct(product));
                    break;
                case ProductId.THREE_MONTH:
                    text = String.Format(Data.Text.Current.PriceFor3Month, ParsePriceFromGpProduct(product));
                    break;
                case ProductId.TRIAL:
                    text = String.Empty;
                    break;
                case ProductId.YEAR:
                case ProductId.YEAR_NEW_PRICE_WITHOUT_TRIAL:
                    text = String.Format(Data.Text.Current.PriceForYear, ParsePriceFromGpProduct(product));
                    break;
                case ProductId.UNLIMITED:
                case ProductId.UNLIMITED_NEW_PRICE_WITHOUT_TRIAL:
                    text = String.Format(Data.Text.Current.PriceForUnlim, ParsePriceFromGpProduct(product));
                    break;
                case ProductId.THREEYEAR:
                case ProductId.THREEYEAR_REGULAR_SALE_BUNDLE:
                    text = String.Format(Data.Text.Current.PremiumThreeYearsFor, ParsePriceFromGpProduct(product));
                    break;
                default:
                    text = String.Empty;
                    break;
            }
            return text;
        }

        /// <summary>
        /// Shows a per-month price rounded to whole units, with halves rounded away from zero. For
        /// example, a year at 1190 gives 1190/12 = 99.17, which rounds to 99. Three months at 449
        /// gives 149.67, which rounds to 150.
        /// </summary>
        public String SetPremiumBtnPrice(ICollection<ProductDetails> products, ProductId productId)
        {
            // Read once per call and passed to every branch that formats a price.
            var abCGroup = abTestingService.GetTestGroupForUserMarch2017();
            var text = String.Empty;
            var product = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (product == null)
            {
                return text;
            }
            String currentPriceValue = String.Empty;
            switch (productId)
            {
                case ProductId.MONTH:
                case ProductId.MONTH_NEW_PRICE_WITHOUT_TRIAL:
                case ProductId.MONTH_REGULAR_SALE_BUNDLE:
                    var discretePrice = Math.Round(GetPriceFromProduct(product), MidpointRounding.AwayFromZero);
                    currentPriceValue = currencyService.FormatMoney(discretePrice, product.Price_Currency_Code());
                    text = GetPriceConsiderABC2017MarchTest(currentPriceValue, abCGroup);
                    break;
                case ProductId.THREE_MONTH:
                    var discretePrice3 = Math.Round((GetPriceFromProduct(product) / 3), MidpointRounding.AwayFromZero);
                    currentPriceValue = currencyService.FormatMoney(discretePrice3, product.Price_Currency_Code());
                    text = GetPriceConsiderABC2017MarchTest(currentPriceValue, abCGroup);
                    break;
                case ProductId.YEAR:
                case ProductId.YEAR_NEW_PRICE_WITHOUT_TRIAL:
                    var discretePrice4 = Math.Round((GetPriceFromProduct(product) / 12), MidpointRounding.AwayFromZero);
                    currentPriceValue = currencyService.FormatMoney(discretePrice4, product.Price_Currency_Code());
                    text = GetPriceConsiderABC2017MarchTest(currentPriceValue, abCGroup);
                    break;

                case ProductId.UNLIMITED:
                case ProductId.UNLIMITED_NEW_PRICE_WITHOUT_TRIAL:
                    // Unlimited products always show an approximate zero per month. The store
                    // price is not used, and the test helper is skipped.
                    text = $"~{currencyService.FormatMoney(0, product.Price_Currency_Code())} {Data.Text.Current.PeriodCatHelpMonth}";
                    break;
                case ProductId.THREEYEAR:
                case ProductId.THREEYEAR_REGULAR_SALE_BUNDLE:
                    // Three-year products are spread over 36 months. For example, 1800 gives 50.
                    var discretePrice5 = Math.Round((GetPriceFromProduct(product) / 36), MidpointRounding.AwayFromZero);
                    currentPriceValue = currencyService.FormatMoney(discretePrice5, product.Price_Currency_Code());
                    text = GetPriceConsiderABC2017MarchTest(currentPriceValue, abCGroup);
                    break;
                default:
                    text = String.Empty;
                    break;
            }
            return text;
        }

        /// <summary>
        /// Uses this configuration's dark cobalt and white smoke colours for the inherited
        /// strike-through styling.
        /// </summary>
        public void FormatPremiumStrikeText(Context context, ISpannable spannable, String text, Int32 startStrikeIndex, Int32 endStrikeIndex)
        {
            FormatPremiumStrikeTextWithColor(
                context,
                spannable,
                text,
                startStrikeIndex,
                endStrikeIndex,
                context.Resources.GetColor(Resource.Color.dark_cobalt_color),
                context.Resources.GetColor(Resource.Color.white_smoke_color));
        }

        /// <summary>
        /// Returns three labels for the carousel, of which only the middle one carries the
        /// month-versus-year discount percent. The two product lookups can be null, and they are
        /// passed to the inherited calculation as they are.
        /// </summary>
        public String[] GetDiscountLabels(ICollection<ProductDetails> products, ProductId monthProductId, ProductId yearProductId)
        {
            var monthProduct = products.FirstOrDefault(p => p.ProductId == monthProductId.GetName());
            var yearProduct = products.FirstOrDefault(p => p.ProductId == yearProductId.GetName());
            var discount = GetDiscountPercent(monthProduct, yearProduct);
            return new String[3] { string.Empty, string.Format(Data.Text.Current.Discount, discount), string.Empty };
        }
    }
}
