/*
 * Formats premium button texts when a regular sale is enabled, the sale service does not ask for
 * its own sale, and the wallet package is absent. SetPremiumBtnPrice inserts the product's parsed
 * store price into a localized per-period template chosen by product id. The sale forever ids are
 * the exception and get the base strike price instead. The year discount label is computed by the
 * base class from the month and year products, and strike text uses the header color.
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
    public class PremiumTextFormatterRegularSale : BasePremiumTextFormatter, IPremiumTextFormatter
    {
        private readonly IAbTestingService abTestingService;
        private readonly ICurrencyService currencyService;
        private readonly ISaleManager saleManager;
        private readonly ISaleService saleService;
        public PremiumTextFormatterRegularSale(IAbTestingService abTestingService, ICurrencyService currencyService,
            IAmountParser amountParser, ISaleManager saleManager, IAndroidUtils androidUtils, 
            ISaleService saleService, IPriceDiscriminationManager priceDiscriminationManager) 
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.saleService = saleService;
            this.saleManager = saleManager;
            this.currencyService = currencyService;
            this.abTestingService = abTestingService;
        }

        /// <summary>
        /// Requires NeedShowSale to be false as well as the sale manager reporting the sale
        /// enabled, which keeps this formatter apart from the inner-sale one.
        /// </summary>
        public bool IsForConfiguration => !IsWalletPromoEnabled() && !this.saleService.NeedShowSale && saleManager.IsSaleEnabled();

        /// <summary>
        /// In this configuration the button info is always empty.
        /// </summary>
        public string FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId productId)
        {
            return string.Empty;
        }

        /// <summary>
        /// Missing products and unlisted ids both yield an empty string. Unlike the inner-sale
        /// formatter, this one shows the full store price for each period rather than a per-month
        /// average.
        /// </summary>
        public string SetPremiumBtnPrice(ICollection<ProductDetails> products, ProductId productId)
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
                }
                    break;

                case ProductId.PremiumMonth3Alg:
                {
                    premiumPriceText = string.Format(Text.Current.PriceFor3Month, ParsePriceFromGpProduct(productInfo));
                }
                    break;

                // For the two sale forever ids, the text is computed by the base class from the
                // whole product list rather than from productInfo alone.
                case ProductId.PremiumForeverSale:
                case ProductId.PremiumForever2Sale:
                    {
                        premiumPriceText = GetSaleStrikePrice(productId, products);
                    }
                    break;

                case ProductId.PremiumYearOld:
                case ProductId.PremiumYear:
                {
                    premiumPriceText = string.Format(Text.Current.PriceForYear, ParsePriceFromGpProduct(productInfo));
                }
                    break;

                case ProductId.PremiumForeverOld:
                case ProductId.PremiumForever:
                {
                    premiumPriceText = string.Format(Text.Current.PriceForUnlim, ParsePriceFromGpProduct(productInfo));
                }
                    break;

                default:
                    premiumPriceText = string.Empty;
                    break;
            }
            return premiumPriceText;
        }

        public void FormatPremiumStrikeText(Android.Content.Context context, Android.Text.ISpannable spannable, string text, int startStrikeIndex, int endStrikeIndex)
        {
            // The same header color is passed for both color arguments.
            FormatPremiumStrikeTextWithColor(context, spannable, text, startStrikeIndex, endStrikeIndex,
                context.Resources.GetColor(Resource.Color.header_dark), context.Resources.GetColor(Resource.Color.header_dark));
        }

        /// <summary>
        /// Only the middle, year, slot is filled. Its percent comes from the base class comparing
        /// the month and year products, and either product is null if it is absent from the list.
        /// </summary>
        public string[] GetDiscountLabels(ICollection<ProductDetails> products, ProductId monthProductId, ProductId yearProductId)
        {
            var monthProduct = products.FirstOrDefault(p => p.ProductId == monthProductId.GetName());
            var yearProduct = products.FirstOrDefault(p => p.ProductId == yearProductId.GetName());
            return new[] { string.Empty, string.Format(Text.Current.Discount, GetDiscountPercent(monthProduct, yearProduct)), string.Empty };
        }
    }
}
