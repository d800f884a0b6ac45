/*
 * Default platinum formatter. It applies only when no sale is to be shown, the sale manager's sale
 * is off, no wallet promo app is installed and the user has no premium license. Because of this,
 * it never applies while the conditions of the inner-sale, regular-sale or upgrade variants hold.
 * Its button texts show a single price with no '&' markers, so no strikethrough is drawn. The
 * yearly discount badge uses the regular tag background instead of the sale one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.BillingClient.Api;
using Android.Widget;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Data.Common;
using Text = EvdeRen.Data.Text;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using Logic.SaleSpace;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public class PlatinumTextFormatterStandard
        : BasePremiumTextFormatter, IPlatinumTextFormatter
    {
        
        private readonly ISaleManager            saleManager;
        private readonly ISaleService            saleService;
        private readonly ICurrencyService        currencyService;
        private readonly ILicenseManager         licenseManager;

        public PlatinumTextFormatterStandard(
            ILicenseManager         licenseManager,
            ISaleManager            saleManager,
            ISaleService            saleService,
            IAmountParser           amountParser,
            ICurrencyService        currencyService,
            IAndroidUtils           androidUtils,
            IPriceDiscriminationManager priceDiscriminationManager)
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.licenseManager  =  licenseManager;
            this.currencyService =  currencyService;
            this.saleService     =  saleService;
            this.saleManager     =  saleManager;
        }

        /// <summary>
        /// This is evaluated each time it is read, so the result follows the current sale, wallet
        /// and license state.
        /// </summary>
        public bool IsForConfiguration =>
            !saleService.NeedShowSale &&
            !saleManager.IsSaleEnabled() &&
            !IsWalletPromoEnabled() &&
            !saleManager.HasPremiumLicense();

        public string FormatPremiumBtnInfo(
            ICollection<ProductDetails> products, 
            ProductId                   yearProductId, 
            ProductId                   monthProductId)
        {
            return GetPriceProfitForBtnInfo(products, yearProductId, monthProductId);
        }
        /// <summary>
        /// Only currentProductId's price is shown, and productId only selects the template. Monthly
        /// ids share PlatinumMonthBtn and yearly ids share PlatinumYear.
        /// </summary>
        public void SetPremiumBtnPrice(
            TextView                    textView, 
            ICollection<ProductDetails> products,
            ProductId                   currentProductId,
            ProductId                   productId)
        {
            var product       = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var formatted     = ParsePriceFromGpProduct(product);
            var text          = string.Empty;
            switch (productId)
            {
                case ProductId.PlatinumMonthly:
                    text = string.Format(Text.Current.PlatinumMonthBtn, formatted);
                    break;
                case ProductId.PlatinumYearly:
                    text = string.Format(Text.Current.PlatinumYear, formatted);
                    break;
                case ProductId.SmsBot_Library_Premium_Monthly:
                    text = string.Format(Text.Current.PlatinumMonthBtn, formatted);
                    break;
                case ProductId.SmsBot_Library_Premium_yearly:
                    text = string.Format(Text.Current.PlatinumYear, formatted);
                    break;
                case ProductId.SMS_Bot_Library_Premium_forever_add_package_tax:
                    text = string.Format(Text.Current.PlatinumForever, formatted);
                    break;
                // PlatinumThreeYear, like any unlisted id, leaves the text empty, so the view is
                // cleared.
                case ProductId.PlatinumThreeYear:
                    break;
            }

            SetFormattedPlatinumText(textView, text);
        }

        public string GetPitchTitle() => Text.Current.PlatinumTitle;

        /// <summary>
        /// The tag is the base class's discount badge. For example, it shows 50 for a month price
        /// of 100 and a year price of 600.
        /// </summary>
        public string GetPremiumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
            => GetYearDiscountRate(monthProduct, yearProduct);

        public int GetPremiumYearTagBgResource() => Resource.Drawable.premium_year_tag_bg;

        /// <summary>
        /// This variant shows no platinum year tag.
        /// </summary>
        public string GetPlatinumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            return string.Empty;
        }

        public bool IsUpgradeFromPremium => false;
    }
}
