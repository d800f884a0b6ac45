/*
 * Platinum formatter for users who already hold a premium license while no sale is enabled. Its
 * title switches between an upgrade title and a sale-for-premium title depending on the sale
 * manager. The premium discount tag is replaced by a fixed platinum badge title. Button texts
 * reuse the base class's HTML display.
 */
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using Android.Widget;
using Evderen.Services.CommonLogic.Sms.Parser;
using Text = EvdeRen.Data.Text;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using Logic.SaleSpace;
using EvdeRen.Logic;
using EvdeRen.Logic.License;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public class PlatinumTextFormatterUpgradeFromPremium
        : BasePremiumTextFormatter, IPlatinumTextFormatter
    {
        private readonly ISaleManager saleManager;
        private readonly ISaleService saleService;
        public PlatinumTextFormatterUpgradeFromPremium(
            ISaleManager saleManager,
            ISaleService saleService,
            IAmountParser amountParser,
            ICurrencyService currencyService,
            IAndroidUtils androidUtils,
            IPriceDiscriminationManager priceDiscriminationManager)
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.saleService = saleService;
            this.saleManager = saleManager;
        }

        public bool IsForConfiguration
            => !saleManager.IsSaleEnabled() &&
                saleManager.HasPremiumLicense();

        public string FormatPremiumBtnInfo(
            ICollection<ProductDetails> products,
            ProductId                   yearProductId,
            ProductId                   monthProductId)
        {
            return GetPriceProfitForBtnInfo(products, yearProductId, monthProductId);
        }

        /// <summary>
        /// Uses the upgrade title when the sale manager reports no upgrade-from-premium case, and
        /// the sale-for-premium title otherwise.
        /// </summary>
        public string GetPitchTitle()
        {
            if (!saleManager.IsUpgradeFromPremium()) 
                return Text.Current.PLatinumUpgradeTitle;
            return Text.Current.PlatinumSaleForPremiumTitle;
        }

        /// <summary>
        /// This variant never shows the discount percent badge.
        /// </summary>
        public string GetPremiumYearTag(ProductDetails monthProduct, ProductDetails yearProduct) 
            => string.Empty;

        public int GetPremiumYearTagBgResource()
            => Resource.Drawable.premium_year_tag_bg;

        /// <summary>
        /// Fills the period template chosen by productId with a formatted price and hands it to
        /// SetFormattedPlatinumText for display.
        /// </summary>
        public void SetPremiumBtnPrice(
            TextView textView,
            ICollection<ProductDetails> products,
            ProductId currentProductId,
            ProductId productId)
        {
            var currentProduct = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var product        = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var ffirstPrice    = string.Empty;
            var formattedCurrentPrice = ParsePriceFromGpProduct(currentProduct);
            if (!currentProductId.Equals(productId))
            {
                var formattedPrice = ParsePriceFromGpProduct(product);
                ffirstPrice = $"&{formattedPrice}&{formattedCurrentPrice}";
            }
            // The value passed to the templates is the current product's formatted price alone.
            // The button text therefore carries no '&' markers, and no strikethrough is drawn.
            ffirstPrice = formattedCurrentPrice;

            var text = string.Empty;
            // Monthly ids share PlatinumMonthBtn and yearly ids share PlatinumYear.
            // PlatinumThreeYear or any unlisted id leaves the view empty.
            switch (productId)
            {
                case ProductId.PlatinumMonthly:
                    text = string.Format(Text.Current.PlatinumMonthBtn, ffirstPrice);
                    break;
                case ProductId.PlatinumYearly:
                    text = string.Format(Text.Current.PlatinumYear, ffirstPrice);
                    break;
                case ProductId.SmsBot_Library_Premium_Monthly:
                    text = string.Format(Text.Current.PlatinumMonthBtn, ffirstPrice);
                    break;
                case ProductId.SmsBot_Library_Premium_yearly:
                    text = string.Format(Text.Current.PlatinumYear, ffirstPrice);
                    break;
                case ProductId.SMS_Bot_Library_Premium_forever_add_package_tax:
                    text = string.Format(Text.Current.PlatinumForever, ffirstPrice);
                    break;
                case ProductId.PlatinumThreeYear:
                    break;
            }

            SetFormattedPlatinumText(textView, text);
        }

        /// <summary>
        /// Returns a fixed badge title instead of a discount computed from the two products, which
        /// are not read.
        /// </summary>
        public string GetPlatinumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            return Text.Current.PlatinumProfitBadgeTitle;
        }
    }
}
