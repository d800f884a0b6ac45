/*
 * Formats premium button texts while the inner sale is shown to users who have neither the wallet
 * package nor a premium license. FormatPremiumBtnInfo delegates to the base strike-price helper
 * once the product is found. SetPremiumBtnPrice turns the product's total price into a per-month
 * figure by dividing by the months it covers, rounds it, formats it in the product's currency, and
 * lets the March 2017 A/B helper shape the final text. Strike text uses red and strike colors, and
 * the discount labels are fixed percentages.
 */
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using Evderen.Services.CommonLogic.Sms.Parser;
using Logic.SaleSpace;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Data;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public class PremiumTextFormatterInnerSale : BasePremiumTextFormatter, IPremiumTextFormatter
    {
        private readonly IAmountParser amountParser;
        private readonly ICurrencyService currencyService;
        private readonly IAndroidUtils androidUtils;
        private readonly ISaleManager saleManager;
        private readonly ISaleService saleService;
        private readonly IAbTestingService abTestingService;

        public PremiumTextFormatterInnerSale(IAmountParser amountParser, ICurrencyService currencyService,
            IAndroidUtils androidUtils, ISaleManager saleManager, ISaleService saleService, IPriceDiscriminationManager priceDiscriminationManager, IAbTestingService abTestingService)
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.abTestingService = abTestingService;
            this.saleService = saleService;
            this.saleManager = saleManager;
            this.androidUtils = androidUtils;
            this.currencyService = currencyService;
            this.amountParser = amountParser;
        }

        /// <summary>
        /// Requires NeedShowSale to be true, while the regular-sale formatter requires it to be
        /// false, so the two do not both match.
        /// </summary>
        public bool IsForConfiguration => !IsWalletPromoEnabled() && !this.saleManager.HasPremiumLicense() && this.saleService.NeedShowSale;

        /// <summary>
        /// Returns an empty string when the product is missing from the billing list; otherwise the
        /// base class computes the strike price from the whole list.
        /// </summary>
        public string FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId productId)
        {
            var premiumPriceText = string.Empty;

            var productInfo = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (productInfo == null)
            {
                return premiumPriceText;
            }

            return GetSaleStrikePrice(productId, products);
        }

        /// <summary>
        /// The test group is read once at the start and reused by every branch. A product absent
        /// from the list yields an empty string before any formatting is done.
        /// </summary>
        public string SetPremiumBtnPrice(ICollection<ProductDetails> products, ProductId productId)
        {
            var groupForUserMarch2017 = this.abTestingService.GetTestGroupForUserMarch2017();
            var premiumPriceText = string.Empty;

            var productInfo = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (productInfo == null)
            {
                return premiumPriceText;
            }

            var productPrice = string.Empty;

            switch (productId)
            {
                case ProductId.PremiumMonthAlg:
                case ProductId.PremiumMonthInner:
                case ProductId.PlatinumMonthInner:
                {
                    // Midpoint values round away from zero, so a price of 148.5 becomes 149 rather
                    // than the 148 that banker's rounding would give.
                    var priceForMonth = System.Math.Round(GetPriceFromProduct(productInfo), System.MidpointRounding.AwayFromZero);
                    productPrice = this.currencyService.FormatMoney(priceForMonth, productInfo.Price_Currency_Code());
                    premiumPriceText = GetPriceConsiderABC2017MarchTest(productPrice, groupForUserMarch2017);
                }
                    break;

                case ProductId.PremiumMonth3Inner:
                {
                    // The three-month total is spread over three months, so a total of 447 shows
                    // as 149.
                    var priceFor3Month = System.Math.Round(GetPriceFromProduct(productInfo) / 3, System.MidpointRounding.AwayFromZero);
                    productPrice = this.currencyService.FormatMoney(priceFor3Month, productInfo.Price_Currency_Code());
                    premiumPriceText = GetPriceConsiderABC2017MarchTest(productPrice, groupForUserMarch2017);
                }
                    break;

                case ProductId.PremiumYearInner:
                case ProductId.PlatinumYearInner:
                {
                    // The yearly total is divided by 12, so a yearly total of 1200 shows as 100.
                    var priceFor1Year = System.Math.Round(GetPriceFromProduct(productInfo) / 12, System.MidpointRounding.AwayFromZero);
                    productPrice = this.currencyService.FormatMoney(priceFor1Year, productInfo.Price_Currency_Code());
                    premiumPriceText = GetPriceConsiderABC2017MarchTest(productPrice, groupForUserMarch2017);
                }
                    break;

                case ProductId.PremiumUnlimitedAlg:
                case ProductId.PremiumUnlimitedInner:
                case ProductId.PlatinumUnlimitedInner:
                {
                    var forever = 0;
                    // The tilde marks the amount as approximate. Unlike the other branches, this
                    // one formats a fixed amount and does not go through the March test helper.
                    productPrice = string.Format("~{0} {1}", this.currencyService.FormatMoney(forever, productInfo.Price_Currency_Code()), Text.Current.PeriodCatHelpMonth);
                    premiumPriceText = productPrice;
                }
                    break;

                case ProductId.PlatinumYear3Inner:
                case ProductId.PlatinumYear3:
                {
                    // Three-year products are divided by 36 months, so a total of 3600 shows as
                    // 100.
                    var priceFor1Year = System.Math.Round(GetPriceFromProduct(productInfo) / 36, System.MidpointRounding.AwayFromZero);
                    productPrice = this.currencyService.FormatMoney(priceFor1Year, productInfo.Price_Currency_Code());
                    premiumPriceText = GetPriceConsiderABC2017MarchTest(productPrice, groupForUserMarch2017);
                }
                    break;

                // Ids that are not listed give an empty string even when the product exists in the
                // list.
                default:
                    premiumPriceText = string.Empty;
                    break;
            }
            return premiumPriceText;
        }

        public void FormatPremiumStrikeText(Android.Content.Context context, Android.Text.ISpannable textViewSpannable, string text, int startStrikeIndex, int endStrikeIndex)
        {
            // Uses the primary red and strike colors from resources, whereas the regular-sale
            // formatter passes the header color for both.
            FormatPremiumStrikeTextWithColor(context, textViewSpannable, text, startStrikeIndex, endStrikeIndex, context.Resources.GetColor(Resource.Color.primary_red), context.Resources.GetColor(Resource.Color.strick_text));
        }

        public string[] GetDiscountLabels(ICollection<ProductDetails> products, ProductId monthProductId,
            ProductId yearProductId)
        {
            // The labels are fixed at 50, 75 and 50 percent, in month, year and forever order,
            // whatever the prices are.
            var month = string.Format(Text.Current.Discount, 50);
            var year = string.Format(Text.Current.Discount, 75);
            var forever = string.Format(Text.Current.Discount, 50);
            return new[] { month, year, forever };
        }
    }
}
