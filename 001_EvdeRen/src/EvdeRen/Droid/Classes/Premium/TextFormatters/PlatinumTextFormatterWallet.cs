/*
 * Builds the labels and price text for the platinum purchase buttons shown to users who have the
 * wallet package installed and hold no license. The button info text depends on the year product
 * id, and the tags are fixed wallet strings with a wallet background. SetPremiumBtnPrice composes
 * a price string from the billing product details and passes it to SetFormattedPlatinumText from
 * the base class. Price parsing also comes from BasePremiumTextFormatter.
 */
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using EvdeRen.Logic.License;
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
    public class PlatinumTextFormatterWallet : BasePremiumTextFormatter, IPlatinumTextFormatter
    {
        private readonly ISaleManager saleManager;
        private readonly ILicenseManager licenseManager;
        public PlatinumTextFormatterWallet(ILicenseManager licenseManager, ISaleManager saleManager,
            IAmountParser amountParser, ICurrencyService currencyService, IAndroidUtils androidUtils,
            IPriceDiscriminationManager priceDiscriminationManager) 
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.licenseManager = licenseManager;
            this.saleManager = saleManager;
        }

        /// <summary>
        /// Selected only when the wallet package is installed and the license manager reports no
        /// license.
        /// </summary>
        public bool IsForConfiguration => IsWalletPromoEnabled() && !licenseManager.HasLicense;

        /// <summary>
        /// Only PlatinumYear gets a computed profit text, from the base helper that compares the
        /// year and month products. PlatinumUnlimited gets a fixed string, and any other id gets an
        /// empty string, so callers must accept an empty label.
        /// </summary>
        public string FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId yearProductId, ProductId monthProductId)
        {
            switch (yearProductId)
            {
                case ProductId.PlatinumYear:
                    return GetPriceProfitForBtnInfo(products, yearProductId, monthProductId);
                case ProductId.PlatinumUnlimited:
                    return Text.Current.PremiumUlimit;
                default:
                    return string.Empty;
            }
        }

        public string GetPitchTitle()
        {
            return Text.Current.PlatinumTitle;
        }

        /// <summary>
        /// Upper-cased using the current culture's casing rules.
        /// </summary>
        public string GetPremiumYearTag()
        {
            return Text.Current.Wallet.ToUpper();
        }

        public int GetPremiumYearTagBgResource()
        {
            return Resource.Drawable.wallet_upgrade_bg;
        }
        
        /// <summary>
        /// Returns the same upper-cased wallet text as the parameterless overload.
        /// </summary>
        public string GetPremiumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            return Text.Current.Wallet.ToUpper();
        }

        /// <summary>
        /// Products are found by comparing ProductDetails.ProductId with the enum's GetName.
        /// FirstOrDefault yields null when an id is absent, and that null is passed on to
        /// ParsePriceFromGpProduct.
        /// </summary>
        public void SetPremiumBtnPrice(Android.Widget.TextView textView, ICollection<ProductDetails> products,
            ProductId currentProductId, ProductId productId)
        {
            var monthProduct = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var yearProduct = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var separator = string.Empty;
            var currentPriceText = ParsePriceFromGpProduct(monthProduct);
            if (!currentProductId.Equals(productId))
            {
                var anotherPriceText = ParsePriceFromGpProduct(yearProduct);
                separator = $@"&{anotherPriceText}&{currentPriceText}";
            }
            separator = currentPriceText;
            var strikePrice = string.Empty;
            // The switch picks a localized template for productId and fills its placeholder with
            // the price text. An id that is not listed leaves strikePrice empty, and that empty
            // string is still passed on for rendering.
            switch (productId)
            {
                case ProductId.PlatinumMonth:
                {
                    strikePrice = string.Format(Text.Current.PlatinumMonthBtn, separator);
                    break;
                }
                case ProductId.PlatinumYear:
                {
                    strikePrice = string.Format(Text.Current.PlatinumYear, separator);
                    break;
                }
                case ProductId.PlatinumMonthAlg:
                {
                    strikePrice = string.Format(Text.Current.PlatinumMonthBtn, separator);
                    break;
                }
                case ProductId.PlatinumMonth3Alg:
                {
                    // For PlatinumMonth3Alg no template is used. The text is the current price and
                    // the PlatinumYearAlg price, each preceded by an ampersand, and it is passed
                    // to the rendering helper exactly as built.
                    var year3YProduct = products.FirstOrDefault(p => p.ProductId.Equals(ProductId.PlatinumYearAlg.GetName()));
                    var separator3Alg = ParsePriceFromGpProduct(year3YProduct);
                    separator = $@"&{currentPriceText}&{separator3Alg}";
                    strikePrice = separator;
                    break;
                }
                case ProductId.PlatinumForever:
                {
                    strikePrice = string.Format(Text.Current.PlatinumForever, separator);
                    break;
                }
            }
            SetFormattedPlatinumText(textView, strikePrice);
        }

        /// <summary>
        /// Returns an empty tag for every product pair.
        /// </summary>
        public string GetPlatinumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            return string.Empty;
        }

        public bool IsUpgradeFromPremium => false;
    }
}
