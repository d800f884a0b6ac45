/*
 * Shared logic behind the premium buttons: struck-through price formatting, analytics events for
 * screen views, button presses and billed payments, and the purchase click handlers. Every
 * analytics event carries the screen source name, a promo class from GetButtonsClassForAnalytics
 * and two A/B test groups. Each click handler drops fast repeat clicks and resolves the in-app
 * product through the promo manager. It then logs the press and starts a purchase only if a
 * billing controller exists.
 */
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Classes.Premium.TextFormatters;
using EvdeRen.Droid.Promo;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Premium;
using EvdeRen.Purchases;
using System.Collections.Generic;

namespace EvdeRen.Droid.Classes._Activities.PremiumScreens
{
    public class PremiumButtonsViewHelper : IPremiumButtonsViewHelper
    {
        readonly IPromoManager promoManager;
        readonly IAnalyticsService analyticService;
        readonly IAbTestingService abTestingService;
        readonly IPriceDiscriminationManager priceDiscriminationManager;
        readonly ISaleService saleService;
        readonly IBasePremiumtextFormatter basePremiumTextFormatter;

        public PremiumButtonsViewHelper(
            IPromoManager promoManager,
            IAnalyticsService analyticService,
            IPriceDiscriminationManager priceDiscriminationManager,
            IAbTestingService abTestingService,
            ISaleService saleService,
            IBasePremiumtextFormatter basePremiumTextFormatter
        )
        {
            this.basePremiumTextFormatter = basePremiumTextFormatter;
            this.saleService = saleService;
            this.priceDiscriminationManager = priceDiscriminationManager;
            this.abTestingService = abTestingService;
            this.analyticService = analyticService;
            this.promoManager = promoManager;
        }

        /// <summary>
        /// The text marks the struck price with a pair of '&amp;' characters, and positions are
        /// taken before the markers are removed. In "was &amp;$10&amp; now" the first '&amp;' is at
        /// 4 and the last at 8, giving 4 and 7, which after removal bound "$10" exactly. Positions
        /// count raw characters, so they match the displayed text when no HTML markup comes before
        /// the price.
        /// </summary>
        public void SetFormattedText(TextView textView, string text, bool defaultColor = true)
        {
            var strikePriceStartIndex = text.IndexOf('&');
            var strikePriceEndIndex = text.LastIndexOf('&') - 1;
            text = text.Replace("&", "");

            textView.SetText(Html.FromHtml(text), TextView.BufferType.Spannable);
            // The text is set with BufferType.Spannable, so spans added to this object change the
            // displayed text in place.
            var spannable = (ISpannable)textView.TextFormatted;

            // Text without '&' is shown as plain HTML with no strikethrough.
            if (strikePriceStartIndex == -1 || strikePriceEndIndex == -1)
            {
                return;
            }

            spannable.SetSpan(new StrikethroughSpan(), strikePriceStartIndex, strikePriceEndIndex, SpanTypes.ExclusiveExclusive);

            // By default the promo manager colors the struck range; with defaultColor false,
            // gray_500 is passed for both colors.
            if (defaultColor)
            {
                promoManager.FormatPremiumStrikeText(textView.Context, spannable, text, strikePriceStartIndex, strikePriceEndIndex);
            }
            else
            {
                basePremiumTextFormatter.FormatPremiumStrikeTextWithColor(textView.Context, spannable, text, strikePriceStartIndex, strikePriceEndIndex, textView.Context.Resources.GetColor(Resource.Color.gray_500), textView.Context.Resources.GetColor(Resource.Color.gray_500));
            }
        }

        /// <summary>
        /// Logs PremiumScreenShown. The Rich key records whether the price-discrimination manager
        /// deems the user suitable.
        /// </summary>
        public void LogPremiumScreenShownEvent(Context context, PremiumFromScreenEnum fromScreen)
        {
            var pairs = new Dictionary<string, string>
            {
                { "FromScreen", PaymentAnalyticsHelper.GetFromScreenName(fromScreen) },
                { "Class", GetButtonsClassForAnalytics(context) },
                { "Rich", priceDiscriminationManager.IsSuitForDiscrimination().ToString() },
                { "ABCMarch2017TestGroup", abTestingService.GetTestGroupForUserMarch2017().ToString() },
                { "AB2017AprilTestGroup", abTestingService.GetTestGroup2017April().ToString() },
            };

            analyticService.LogEvent(AnalyticEventEnum.PremiumScreenShown, pairs);
        }

        /// <summary>
        /// Logs PaymentBilled with the billed price and product id added to the common keys.
        /// </summary>
        public void HandlePaymentBilled(Context context, PremiumFromScreenEnum fromScreen, string price, string productId)
        {
            var pairs = new Dictionary<string, string>
            {
                { "FromScreen", PaymentAnalyticsHelper.GetFromScreenName(fromScreen) },
                { "Class", GetButtonsClassForAnalytics(context) },
                { "Price", price },
                { "ProductId", productId },
                { "ABCMarch2017TestGroup", abTestingService.GetTestGroupForUserMarch2017().ToString() },
                { "AB2017AprilTestGroup", abTestingService.GetTestGroup2017April().ToString() },
            };

            analyticService.LogEvent(AnalyticEventEnum.PaymentBilled, pairs);
        }

        /// <summary>
        /// Logs the same keys as the three-argument overload below.
        /// </summary>
        public void LogButtonPressed(Context context, PremiumFromScreenEnum fromScreen, string price, string productId)
        {
            var pairs = new Dictionary<string, string>
            {
                { "FromScreen", PaymentAnalyticsHelper.GetFromScreenName(fromScreen) },
                { "Class", GetButtonsClassForAnalytics(context) },
                { "ProductId", productId },
                { "ABCMarch2017TestGroup", abTestingService.GetTestGroupForUserMarch2017().ToString() },
                { "AB2017AprilTestGroup", abTestingService.GetTestGroup2017April().ToString() },
            };
            analyticService.LogEvent(AnalyticEventEnum.UpgradeButtonPressed, pairs);
        }

        /// <summary>
        /// Precedence is wallet, then inner sale, then regular sale. With the wallet promo and a
        /// sale both active, the result is "wallet". All three flags are read before any check.
        /// </summary>
        public string GetButtonsClassForAnalytics(Context context)
        {
            var needShowWalletPromo = promoManager.IsWalletPromoEnabled(context);
            var needShowSale = saleService.NeedShowSale;
            var needShowRegularSale = promoManager.IsRegularSaleEnabled(context);

            if (needShowWalletPromo)
            {
                return "wallet";
            }
            if (needShowSale)
            {
                return "inner_sale";
            }
            if (needShowRegularSale)
            {
                return "regular_sale";
            }
            return "default";
        }

        /// <summary>
        /// Logs UpgradeButtonPressed with the product id.
        /// </summary>
        public void LogButtonPressed(Context context, PremiumFromScreenEnum fromScreen, string productId)
        {
            var pairs = new Dictionary<string, string>
            {
                { "FromScreen", PaymentAnalyticsHelper.GetFromScreenName(fromScreen) },
                { "Class", GetButtonsClassForAnalytics(context) },
                { "ProductId", productId },
                { "ABCMarch2017TestGroup", abTestingService.GetTestGroupForUserMarch2017().ToString() },
                { "AB2017AprilTestGroup", abTestingService.GetTestGroup2017April().ToString() },
            };
            analyticService.LogEvent(AnalyticEventEnum.UpgradeButtonPressed, pairs);
        }

        public void OneMonthBtnClick(Context context, PremiumFromScreenEnum fromScreen, BillingController billingController, object sender)
        {
            // When ClickHelper reports a repeat click on the same sender within its 500 window,
            // the click does nothing and logs nothing.
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            // The promo manager maps the one-month plan to the in-app product currently offered;
            // that product's name is what analytics records.
            var productId = promoManager.GetInappProductId(context, ProductId.OneMonth);
            // Logged before the null check, so a press while billing is still connecting is
            // counted even though no purchase starts.
            LogButtonPressed(context, fromScreen, productId.GetName());

            //check, when user press button while connecting
            if (billingController != null)
            {
                billingController.Purchase(productId);
            }
        }

        public void OneYearBtnClick(Context context, PremiumFromScreenEnum fromScreen, BillingController billingController, object sender)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            // Same flow as OneMonthBtnClick, for the one-year plan.
            var productId = promoManager.GetInappProductId(context, ProductId.OneYear);
            LogButtonPressed(context, fromScreen, productId.GetName());

            //check, when user press button while connecting
            if (billingController != null)
            {
                billingController.Purchase(productId);
            }
        }

        public void UnlimitedBtnClick(Context context, PremiumFromScreenEnum fromScreen, BillingController billingController, object sender)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            // The unlimited button logs its own event before the common press event, so one click
            // yields two events.
            analyticService.LogEvent(AnalyticEventEnum.PremiumScreenUnlimitedLicence);

            var productId = promoManager.GetInappProductId(context, ProductId.Unlimited);
            LogButtonPressed(context, fromScreen, productId.GetName());

            //check, when user press button while connecting
            if (billingController != null)
            {
                billingController.Purchase(productId);
            }
        }
    }
}
