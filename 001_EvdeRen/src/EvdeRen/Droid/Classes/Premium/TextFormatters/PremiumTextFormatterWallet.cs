/*
 * Formats premium texts for users who have the wallet package installed, whatever their license or
 * sale state. FormatPremiumBtnInfo shows the full store price in a per-period template, or the
 * base strike price for the unlimited and forever sale ids. SetPremiumBtnPrice instead shows a
 * per-month average: each total is divided by the months it covers, rounded, formatted in the
 * product currency and followed by the month period text. Only the three-month product goes
 * through the March 2017 A/B helper. Discount labels follow the regular-sale layout, and the
 * strike colors match the inner-sale formatter.
 */
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Data;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public class PremiumTextFormatterWallet : BasePremiumTextFormatter, IPremiumTextFormatter
    {
        private readonly IAmountParser amountParser;
        private readonly ICurrencyService currencyService;
        private readonly IAndroidUtils androidUtils;
        private readonly IAbTestingService abTestingService;
        public PremiumTextFormatterWallet(IAmountParser amountParser, ICurrencyService currencyService,
            IAndroidUtils androidUtils, IPriceDiscriminationManager priceDiscriminationManager, IAbTestingService abTestingService) 
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.abTestingService = abTestingService;
            this.androidUtils = androidUtils;
            this.currencyService = currencyService;
            this.amountParser = amountParser;
        }

        /// <summary>
        /// Depends only on the installed-package check, so neither license nor sale state affects
        /// it.
        /// </summary>
        public bool IsForConfiguration => IsWalletPromoEnabled();

        /// <summary>
        /// The product must be in the list for any text at all. PremiumMonth2Alg2 then returns an
        /// empty string, just like unlisted ids.
        /// </summary>
        public string FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId productId)
        {
            var premiumPriceText = string.Empty;

            var productInfo = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (productInfo == null)
            {
                return premiumPriceText;
            }

            switch (productId)
            {
                case ProductId.PremiumMonthOld:
                case ProductId.PremiumMonth:
                case ProductId.PremiumMonth2:
                {
                    premiumPriceText = string.Format(Text.Current.PriceForMonth, ParsePriceFromGpProduct(productInfo));
                    break;
                }
                case ProductId.PremiumMonth3Alg:
                {
                    premiumPriceText = string.Format(Text.Current.PriceFor3Month, ParsePriceFromGpProduct(productInfo));
                    break;
                }
                case ProductId.PremiumMonth2Alg2:
                {
                    premiumPriceText = string.Empty;
                    break;
                }
                case ProductId.PremiumYearOld:
                case ProductId.PremiumYear:
                {
                    premiumPriceText = string.Format(Text.Current.PriceForYear, ParsePriceFromGpProduct(productInfo));
                    break;
                }
                case ProductId.PremiumUnlimitedAlg:
                case ProductId.PremiumForeverAlg:
                case ProductId.PremiumUnlimitedSale:
                {
                    premiumPriceText = GetSaleStrikePrice(productId, products);
                    break;
                }
                default:
                    premiumPriceText = string.Empty;
                    break;
            }
            return premiumPriceText;
        }

        /// <summary>
        /// PremiumMonth is not listed here although FormatPremiumBtnInfo handles it, so here it
        /// falls to the empty default.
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

            switch (productId)
            {
                case ProductId.PremiumMonthOld:
                case ProductId.PremiumMonth2:
                {
                    // The month price is rounded away from zero and followed directly by the month
                    // period text, without the A/B helper.
                    var priceForMonth = System.Math.Round(GetPriceFromProduct(productInfo), System.MidpointRounding.AwayFromZero);
                    premiumPriceText = string.Format(@"{0} {1}", currencyService.FormatMoney(priceForMonth, productInfo.Price_Currency_Code()), Text.Current.PeriodCatHelpMonth);
                    break;
                }
                case ProductId.PremiumMonth3Alg:
                {
                    // Only this branch consults the March test group; a three-month total of 447
                    // gives 149 before the helper shapes the text.
                    var priceFor3Month = System.Math.Round(GetPriceFromProduct(productInfo) / 3, System.MidpointRounding.AwayFromZero);
                    var preRes3Mon = currencyService.FormatMoney(priceFor3Month, productInfo.Price_Currency_Code());
                    premiumPriceText = GetPriceConsiderABC2017MarchTest(preRes3Mon, groupForUserMarch2017);
                    break;
                }
                case ProductId.PremiumYear:
                case ProductId.PremiumYearOld:
                {
                    // The yearly total is divided by 12 months, so a total of 1200 gives 100
                    // followed by the month period text.
                    var priceFor1Year = System.Math.Round(GetPriceFromProduct(productInfo)/12, System.MidpointRounding.AwayFromZero);
                    premiumPriceText = string.Format(@"{0} {1}", currencyService.FormatMoney(priceFor1Year, productInfo.Price_Currency_Code()), Text.Current.PeriodCatHelpMonth);

                    break;
                }
                case ProductId.PremiumUnlimitedAlg:
                case ProductId.PremiumForeverAlg:
                case ProductId.PremiumUnlimitedSale:
                {
                    var forever = 0;
                    // Uses the same approximate tilde format as the inner-sale formatter, built
                    // from a fixed amount rather than the product price.
                    premiumPriceText = string.Format("~{0} {1}", currencyService.FormatMoney(forever, productInfo.Price_Currency_Code()), Text.Current.PeriodCatHelpMonth);
                    break;
                }
                default:
                    {
                        premiumPriceText = string.Empty;
                    }
                    break;
            }
            return premiumPriceText;
        }
        public void FormatPremiumStrikeText(Android.Content.Context context, Android.Text.ISpannable textViewSpannable, string text, int startStrikeIndex, int endStrikeIndex)
        {
            FormatPremiumStrikeTextWithColor(context, textViewSpannable, text, startStrikeIndex, endStrikeIndex, context.Resources.GetColor(Resource.Color.primary_red), context.Resources.GetColor(Resource.Color.strick_text));
        }

        /// <summary>
        /// Only the year slot carries a computed discount; the month and forever slots stay empty.
        /// </summary>
        public string[] GetDiscountLabels(ICollection<ProductDetails> products, ProductId monthProductId, ProductId yearProductId)
        {
            var monthProduct = products.FirstOrDefault(p => p.ProductId == monthProductId.GetName());
            var yearProduct = products.FirstOrDefault(p => p.ProductId == yearProductId.GetName());
            return new[] { string.Empty, string.Format(Text.Current.Discount, GetDiscountPercent(monthProduct, yearProduct)), string.Empty };
        }
    }
}
