/*
 * Platinum formatter used whenever the sale manager reports an active sale. Only the forever
 * product gets a button text, built from a pair of prices marked with '&' for the base class's
 * strikethrough. Every other product id produces an empty button text. Savings info and the yearly
 * discount tag come from BasePremiumTextFormatter.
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
    public class PlatinumTextFormatterRegularSale
        : BasePremiumTextFormatter, IPlatinumTextFormatter
    {
        
        private readonly ISaleManager            saleManager;
        private readonly ISaleService            saleService;
        
        public PlatinumTextFormatterRegularSale(
            ISaleManager            saleManager,
            ISaleService            saleService,
            IAmountParser           amountParser,
            ICurrencyService        currencyService,
            IAndroidUtils           androidUtils,
            IPriceDiscriminationManager priceDiscriminationManager)
            : base(amountParser, currencyService, androidUtils, priceDiscriminationManager)
        {
            this.saleService = saleService;
            this.saleManager = saleManager;
        }

        public bool IsForConfiguration => saleManager.IsSaleEnabled();

        public bool IsUpgradeFromPremium => false;
        
        public string FormatPremiumBtnInfo(
            ICollection<ProductDetails> products, 
            ProductId                   yearProductId, 
            ProductId                   monthProductId)
        {
            return GetPriceProfitForBtnInfo(products, yearProductId, monthProductId);
        }

        public string GetPitchTitle() => Text.Current.PlatinumSalePushTitle;

        /// <summary>
        /// This variant shows no platinum year tag.
        /// </summary>
        public string GetPlatinumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            return string.Empty;
        }
        public string GetPremiumYearTag(ProductDetails monthProduct, ProductDetails yearProduct)
            => GetYearDiscountRate(monthProduct, yearProduct);

        public int GetPremiumYearTagBgResource() => Resource.Drawable.premium_year_tag_bg_sale;
        
        /// <summary>
        /// When the ids differ, the marked string puts the productId price first and the current
        /// product price second. This is the reverse of the order used by the inner-sale variant.
        /// </summary>
        public void SetPremiumBtnPrice(
            TextView                    textView, 
            ICollection<ProductDetails> products,
            ProductId                   currentProductId,
            ProductId                   productId)
        {
            var currentProduct = products.FirstOrDefault(p => p.ProductId.Equals(currentProductId.GetName()));
            var product        = products.FirstOrDefault(p => p.ProductId.Equals(productId.GetName()));
            var formatted      = ParsePriceFromGpProduct(currentProduct);
            if (!currentProductId.Equals(productId))
            {
                var formattedMonthPrice = ParsePriceFromGpProduct(product);
                formatted = $"&{formattedMonthPrice}&{formatted}";
            }
            var text = string.Empty;
            // Only SMS_Bot_Library_Premium_forever_add_package_tax produces text. For any other
            // productId, the view is set to empty text.
            if (productId == ProductId.SMS_Bot_Library_Premium_forever_add_package_tax) text = string.Format(Text.Current.PlatinumForever, formatted);
            
            SetFormattedPlatinumText(textView, text);
        }
    }
}
