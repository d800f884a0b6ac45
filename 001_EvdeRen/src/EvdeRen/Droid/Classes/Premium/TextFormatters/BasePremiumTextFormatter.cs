/*
 * Turns Google Play product details into the price strings and styled button texts shown on the
 * premium and platinum purchase screens. A price is taken from the store's localized price text
 * with a regex and the injected amount parser, then rounded and formatted again by the currency
 * service. The yearly discount percent and the yearly savings are both derived from that same
 * extraction. Sale texts put '&' markers before prices, and SetFormattedPlatinumText removes them
 * while using their positions to place a strikethrough span.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using Android.BillingClient.Api;
using Android.Content;
using Android.Graphics;
using Color = Android.Graphics.Color;
using Android.Text;
using Android.Text.Style;
using Android.Widget;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Data.Common;
using Text = EvdeRen.Data.Text;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Promo;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using Logic.ABTesting;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public class BasePremiumTextFormatter : IBasePremiumtextFormatter
    {
        private readonly IAmountParser amountParser;
        private readonly ICurrencyService currencyService;
        private readonly IAndroidUtils androidUtils;
        protected readonly IPriceDiscriminationManager priceDiscriminationManager;

        public BasePremiumTextFormatter(IAmountParser           amountParser,
                                        ICurrencyService        currencyService,
                                        IAndroidUtils           androidUtils,
                                        IPriceDiscriminationManager priceDiscriminationManager)
        {
            this.priceDiscriminationManager = priceDiscriminationManager;
            this.androidUtils               = androidUtils;
            this.currencyService            = currencyService;
            this.amountParser               = amountParser;
        }

        /// <summary>
        /// Takes the first match of PromoManager.AmountPattern in the store's display price and
        /// parses it with a precision of 3. When nothing matches, the parser receives an empty
        /// string.
        /// </summary>
        public decimal GetPriceFromProduct(ProductDetails product)
        {
            var      match     = Regex.Match(product.Price(), PromoManager.AmountPattern);
            var      priceStr  = match.Success ? match.Value : string.Empty;
            const int precision = 3;
            var      priceVal  = amountParser.ParseAmountString(priceStr, precision);
            return priceVal;
        }

        /// <summary>
        /// Returns the price rounded to a whole number and formatted with the product's own
        /// currency code. Every button text and strike-price text in these formatters is built from
        /// it.
        /// </summary>
        public string ParsePriceFromGpProduct(ProductDetails product)
        {
            var priceVal       = Math.Round(GetPriceFromProduct(product));
            const decimal limit = (decimal)0.001;
            var formattedPrice = currencyService.FormatMoney(priceVal, product.Price_Currency_Code());


            // The check runs on the rounded value, so any price below 0.5 falls back to the
            // store's raw display string instead of a formatted zero. For example, 0.49 rounds to
            // 0. Math.Round on decimal rounds halves to even, so 0.5 also becomes 0.
            if (Math.Abs(priceVal) <= limit) return product.Price();

            return formattedPrice;
        }

        protected bool IsWalletPromoEnabled()
        {
            return androidUtils.IsAppInstalled(Application.Context, "ru.cardsmobile.mw3");
        }

        /// <summary>
        /// Gives the yearly plan's saving over twelve monthly payments as a whole percent. Example:
        /// a month price of 100 and a year price of 600 give wholePrice 1200, a ratio of 0.50,
        /// discountPrice 50 and a result of 50. A monthly price that rounds to 0 makes wholePrice
        /// 0, and decimal division by zero throws DivideByZeroException.
        /// </summary>
        public decimal GetDiscountPercent(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            var monthPriceVal = Math.Round(GetPriceFromProduct(monthProduct));
            var yearPriceVal  = Math.Round(GetPriceFromProduct(yearProduct));
            var wholePrice    = monthPriceVal * 12;
            // The ratio is rounded to two decimals before it is scaled, so the result moves in
            // whole steps. For example, 0.6234 becomes 62, which gives 38.
            var discountPrice = Math.Round(yearPriceVal / wholePrice, 2) * 100;
            var percent       = Math.Round(100 - discountPrice);
            return percent;
        }

        public string GetYearDiscountRate(ProductDetails monthProduct, ProductDetails yearProduct)
        {
            var discountPrice = GetDiscountPercent(monthProduct, yearProduct);
            var text          = string.Format(Text.Current.PlatinumProfitBadge, discountPrice);
            return text;
        }

        /// <summary>
        /// Builds the savings sentence from the two products found by id name. Unlike
        /// GetDiscountPercent, the prices are not rounded here.
        /// </summary>
        protected string GetPriceProfitForBtnInfo(ICollection<ProductDetails> products, ProductId yearProductId, ProductId monthProductId)
        {
            var yearProduct  = products.FirstOrDefault(p => p.ProductId.Equals(yearProductId.GetName()));
            var monthProduct = products.FirstOrDefault(p => p.ProductId.Equals(monthProductId.GetName()));
            var yearVal      = GetPriceFromProduct(yearProduct);
            // The saving is twelve monthly payments minus one yearly payment. For example, a month
            // price of 199 and a year price of 1490 give 2388 - 1490 = 898.
            var wholePrice   = GetPriceFromProduct(monthProduct) * 12 - yearVal;
            var formatedProfit = currencyService.FormatMoney(wholePrice, monthProduct.Price_Currency_Code());
            // A saving of 1 or less, including the case where the yearly price exceeds twelve
            // months, returns an empty string, so no savings text is shown.
            if (wholePrice <= 1) return string.Empty;
            var text           = string.Format(Text.Current.PlatinumSaleProfitExplanation, formatedProfit);
            return text;
        }

        /// <summary>
        /// Shows text as HTML in the view and strikes part of it. The span end comes from the first
        /// '/', or from two characters before the end when there is none. Both positions are found
        /// in the marked-up text, before the '&amp;' markers are removed and before HTML parsing.
        /// </summary>
        protected void SetFormattedPlatinumText(TextView textView, string text)
        {
            var limit = text.IndexOf('/');
            if (limit == -1)
            {
                limit = text.Length - 2;
            }
            var startIndex = text.LastIndexOf('&');
            text = text.Replace("&", "");
            textView.SetText(Html.FromHtml(text), TextView.BufferType.Spannable);

            var spannable = (ISpannable)textView.TextFormatted;

            // Text with no '&' marker, such as a single plain price or an empty string, is shown
            // without a strikethrough.
            if (startIndex == -1 || limit == -1) return;

            // The strikethrough runs from one character before the last '&' to three characters
            // before the end position found above. Both offsets are applied to the view's text
            // after HTML parsing.
            spannable.SetSpan(new StrikethroughSpan(), startIndex - 1, limit - 3, SpanTypes.ExclusiveExclusive);
        }

        /// <summary>
        /// Gives the range [startStrikeIndex, endStrikeIndex) foregroundColor at 80% size. It then
        /// colours the text from endStrikeIndex up to, but not including, the last character of
        /// text with strikeColor.
        /// </summary>
        public virtual void FormatPremiumStrikeTextWithColor(
            Context   context,
            ISpannable  spannable,
            string  text,
            int     startStrikeIndex,
            int     endStrikeIndex,
            Color   foregroundColor,
            Color   strikeColor)
        {
            try
            {
                spannable.SetSpan(new ForegroundColorSpan(foregroundColor), startStrikeIndex, endStrikeIndex,
                    SpanTypes.ExclusiveExclusive);
                spannable.SetSpan(new RelativeSizeSpan(0.8f), startStrikeIndex, endStrikeIndex,
                    SpanTypes.ExclusiveExclusive);
                spannable.SetSpan(new ForegroundColorSpan(strikeColor), endStrikeIndex, text.Length - 1,
                    SpanTypes.ExclusiveExclusive);
            }
            catch (Exception ex)
            {
                // Any failure from SetSpan, such as an index out of range, is reported to the
                // logger resolved from the IoC container together with the inputs. The method then
                // returns normally, and spans already set stay in place.
                IoCContainer.Container.Resolve<ILogger>().Report(ex, $" text = {text}, startStrikeIndex = {startStrikeIndex}, endStrikeIndex = {endStrikeIndex}");
            }
        }

        /// <summary>
        /// Chooses the regular-price product to compare against by plan length, resolving it
        /// through the price discrimination manager. It then puts "&amp;original&amp;current" into
        /// the matching period template. Returns an empty string when currentProductId is not found
        /// in products. Ids with no case of their own fall back to the monthly pair.
        /// </summary>
        protected string GetSaleStrikePrice(ProductId currentProductId, ICollection<ProductDetails> products)
        {
            ProductId originalProductId;
            string    formattedText;
            
            var currentProduct     = products.FirstOrDefault(p => p.ProductId == currentProductId.GetName());

            if (currentProduct == null) return string.Empty;
            
            switch (currentProductId)
            {
                case ProductId.PremiumMonthly:
                case ProductId.PremiumMonthly_v2:
                case ProductId.SMS_Bot_library_photo_with_premium_month:
                    originalProductId = priceDiscriminationManager.GetProductId(ProductId.GooglePlayPremiumMonthly);
                    formattedText     = Text.Current.PriceForMonth;
                    break;
                case ProductId.PremiumQuarterly:
                    originalProductId  = priceDiscriminationManager.GetProductId(ProductId.PremiumQuarterly_regular);
                    formattedText      = Text.Current.PriceFor3Month;
                    break;
                case ProductId.PremiumYearly:
                case ProductId.PremiumYearly_v2:
                    originalProductId = priceDiscriminationManager.GetProductId(ProductId.GooglePlayPremiumYearly);
                    formattedText     = Text.Current.PriceForYear;
                    break;
                case ProductId.SaleOneMonth:
                case ProductId.SaleOneYear:
                case ProductId.PremiumLifetimePromo:
                case ProductId.SaleYear:
                case ProductId.SmsBot_Premium_sale_year__add_package_tax:
                case ProductId.SmsBot_Premium_regular_lifetime__add_package_tax:
                case ProductId.SmsBot_Premium_regular_lifetime__add_package_tax_no_photo:
                    originalProductId = priceDiscriminationManager.GetProductId(ProductId.GooglePlayLifetime);
                    formattedText     = Text.Current.PriceForUnlim;
                    break;
                case ProductId.PremiumThreeYear:
                case ProductId.PremiumThreeYear_v2:
                case ProductId.SMS_Bot_library_photo_with_premium_3years:
                case ProductId.SmsBot_Library_Premium_threeYears:
                    originalProductId = priceDiscriminationManager.GetProductId(ProductId.PremiumThreeYear);
                    formattedText     = Text.Current.PremiumThreeYearsFor;
                    break;
                default:
                    originalProductId = priceDiscriminationManager.GetProductId(ProductId.GooglePlayPremiumMonthly);
                    formattedText     = Text.Current.PriceForMonth;
                    break;
            }

            var currentPriceString = ParsePriceFromGpProduct(currentProduct);
            var originalPriceString = ParsePriceFromGpProduct(products.FirstOrDefault(p => p.ProductId == originalProductId.GetName()));
            // The '&' markers let SetFormattedPlatinumText find the prices. The whole marked
            // string becomes format argument 0.
            var pricesStr = $"&{originalPriceString}&{currentPriceString}";

            return string.Format(formattedText, pricesStr);
        }

        /// <summary>
        /// For every group except Variant_C, the per-month wording is appended after the price.
        /// Variant_C instead fills the BuyFor template with the price and the per-month label.
        /// </summary>
        protected string GetPriceConsiderABC2017MarchTest(
            string                 formatedPrice, 
            ABCTest2017MarchGroup userGroup)
        {
            if (userGroup != ABCTest2017MarchGroup.Variant_C)
                return $"{formatedPrice} {Text.Current.PeriodCatHelpMonth}";

            return string.Format(Text.Current.BuyFor, formatedPrice, Text.Current.PremiumBtnPerMonth);
        }
    }
}
