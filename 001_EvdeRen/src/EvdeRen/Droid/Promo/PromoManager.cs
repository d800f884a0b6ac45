/*
 * Decides how the premium purchase screen looks and behaves on Android, depending on which
 * promotion applies. Three checks drive it: whether a specific partner app is installed (the
 * wallet promo), whether a Halloween or regular sale is running, and which A/B test group the user
 * is in. From these it picks titles, tags, pitch pages, layouts and button images, and logs
 * wallet-specific analytics events. Price text is built from billing `ProductDetails`, either
 * directly here or through the in-app provider and text formatter. `ReinitFormatters` chooses that
 * provider and formatter, and it runs in the constructor before any method that uses them.
 */
using Android.BillingClient.Api;
using Android.Content;
using Android.Text;
using Android.Text.Style;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.Referral;
using EvdeRen.Droid.TextFormatters;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Sale;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using Evderen.Services.CommonLogic.Sms.Parser;
using EvdeRen.Data;
using Logic.ABTesting;
using Logic.HalloweenSale;
using Logic.SaleSpace;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace EvdeRen.Droid.Promo
{
    public class PromoManager : IPromoManager
    {
        /// <summary>
        /// Package name whose presence on the device turns on the wallet promo in every
        /// `IsWalletPromoEnabled` check.
        /// </summary>
        private const String WalletPackageName = "ru.cardsmobile.mw3";
        /// <summary>
        /// Matches one or more digit groups, each followed by a space, apostrophe, comma or dot,
        /// and then exactly two digits. For example "1 299,00 ₽" yields "1 299,00", which is then
        /// handed to the amount parser.
        /// </summary>
        public static String AmountPattern = @"([0-9]+(\s|\'|\,|\.))+[0-9]{2}";
        private readonly IInstallReferrer installReferrer;
        private readonly IAnalyticsService analyitcsService;
        private readonly ICurrencyService currencyService;
        private readonly IAndroidUtils androidUtils;
        private readonly ISaleService saleService;
        private readonly IAmountParser amountParser;
        private readonly IAbTestingService abTestingService;
        private readonly IHalloweenSaleManager halloweenSaleManager;
        private readonly IEnumerable<IInAppProvider> inAppProviders;
        private readonly IEnumerable<IPremiumTextFormatter> textFormatters;
        public Boolean AnnouncementEnabled => false;
        /// <summary>
        /// Set only by `ReinitFormatters`, so it keeps the choice made at the last call until that
        /// method is called again.
        /// </summary>
        private IInAppProvider inAppProvider;
        /// <summary>
        /// Set together with `inAppProvider` in `ReinitFormatters` and used by every method that
        /// delegates text formatting.
        /// </summary>
        private IPremiumTextFormatter premiumTextFormmatter;
        private readonly ISaleManager saleManager;

        public PromoManager(
            IInstallReferrer installReferrer,
            IAnalyticsService analyitcsService,
            ICurrencyService currencyService,
            IAndroidUtils androidUtils,
            ISaleService saleService,
            IEnumerable<IInAppProvider> inAppProviders,
            IEnumerable<IPremiumTextFormatter> textFormatters,
            IAmountParser amountParser,
            IAbTestingService abTestingService,
            IHalloweenSaleManager halloweenSaleManager,
            ISaleManager saleManager)
        {
            this.saleManager = saleManager;
            this.textFormatters = textFormatters;
            this.inAppProviders = inAppProviders;
            this.halloweenSaleManager = halloweenSaleManager;
            this.abTestingService = abTestingService;
            this.amountParser = amountParser;
            this.saleService = saleService;
            this.androidUtils = androidUtils;
            this.currencyService = currencyService;
            this.analyitcsService = analyitcsService;
            this.installReferrer = installReferrer;
            this.saleService = saleService;
            // Must run last, after both collections are stored, because it reads them. `First`
            // throws if no provider or formatter reports `IsForConfiguration`, so construction
            // fails in that case.
            ReinitFormatters();
        }

        /// <summary>
        /// Maps a generic product to the id the currently selected provider sells. The context is
        /// not used.
        /// </summary>
        public ProductId GetInappProductId(Context context, ProductId productId)
        {
            return inAppProvider.GetInappProductId(productId);
        }

        /// <summary>
        /// Logs only while the wallet promo is active. The four premium-tap events are swapped for
        /// their wallet-promo versions, and any other event is logged unchanged.
        /// </summary>
        public void LogPromoEvent(Context context, AnalyticEventEnum analyticEvent)
        {
            if (IsWalletPromoEnabled(context))
            {
                switch (analyticEvent)
                {
                    case AnalyticEventEnum.SETTINGS_TAP_PREMIUM:
                        analyticEvent = AnalyticEventEnum.WALLET_PROMO_SETTINGS_TAP_PREMIUM;
                        break;
                    case AnalyticEventEnum.PROFILE_TAP_BUY_PREMIUM:
                        analyticEvent = AnalyticEventEnum.WALLET_PROMO_PROFILE_TAP_BUY_PREMIUM;
                        break;
                    case AnalyticEventEnum.PROFILE_TAP_EXTEND_PREMIUM:
                        analyticEvent = AnalyticEventEnum.WALLET_PROMO_PROFILE_TAP_EXTEND_PREMIUM;
                        break;
                    case AnalyticEventEnum.NAV_LATEST_PREMIUM_TOUCHED:
                        analyticEvent = AnalyticEventEnum.WALLET_PROMO_NAV_LATEST_PREMIUM_TOUCHED;
                        break;
                    default:
                        break;
                }

                analyitcsService.LogEvent(analyticEvent);
            }
        }

        /// <summary>
        /// Matches the product id string against each known product name. An unrecognised id, for
        /// example the plain UNLIMITED name, returns without logging anything.
        /// </summary>
        public void LogPromoEvent(Context context, String productId)
        {
            if (IsWalletPromoEnabled(context))
            {
                AnalyticEventEnum eventValue;

                if (productId == ProductId.MONTH.GetName())
                {
                    eventValue = AnalyticEventEnum.WALLET_PROMO_LAYER_PITCH_TAP_BUY_MONTH;
                }
                else if (productId == ProductId.YEAR.GetName())
                {
                    eventValue = AnalyticEventEnum.WALLET_PROMO_LAYER_PITCH_TAP_BUY_YEAR;
                }
                else if (productId == ProductId.UNLIM_WALLET_PREMIUM.GetName())
                {
                    eventValue = AnalyticEventEnum.WALLET_PROMO_LAYER_PITCH_TAP_BUY_UNLIM;
                }
                else
                {
                    return;
                }

                analyitcsService.LogEvent(eventValue);
            }
        }

        public String GetTitle()
        {
            return saleService.NeedShowSale ? Text.Current.SaleTitle : Text.Current.PremiumVersion;
        }

        /// <summary>
        /// The sale title gets the smaller size, 20 instead of 24.
        /// </summary>
        public Single GetTitleTextSize()
        {
            return saleService.NeedShowSale ? 20 : 24;
        }

        private Boolean IsWalletPromoEnabled()
        {
            return androidUtils.IsAppInstalled(CKApp.App.ApplicationContext, WalletPackageName);
        }

        public Boolean IsWalletPromoEnabled(Context context)
        {
            return androidUtils.IsAppInstalled(context, WalletPackageName);
        }

        /// <summary>
        /// Returns an empty list when neither the wallet promo nor a regular sale applies. A
        /// Halloween sale alone adds no pages. The wallet promo is checked first, and
        /// `IsRegularSaleEnabled` is false whenever it is active anyway.
        /// </summary>
        public IList<PitchPage> GetSalePitchPages(Context context)
        {
            var pitchPages = new List<PitchPage>();
            if (IsWalletPromoEnabled(context))
            {
                var walletPitch = new PitchPage { Text = Text.Current.WalletPremiumScreenText, ImageDrawableId = abTestingService.ShowNewPremiumScreen() ? Resource.Drawable.S_Wallet_2 : Resource.Drawable.S_Wallet };
                pitchPages.Add(walletPitch);
            }
            else if (IsRegularSaleEnabled(context))
            {
                // The May camera sale shows three prize pages, but only for Russian. English gets
                // a single May sale page and any other language gets the default sale text.
                if (saleManager.GetSaleType().Equals(RegularSaleType.MayProCamera))
                {
                    if (Text.Language == "ru")
                    {
                        var proCamera = new PitchPage { Text = Text.Current.PremiumPrizeGoPro, ImageDrawableId = Resource.Drawable.S_ProCamera };
                        pitchPages.Add(proCamera);

                        var jawbone = new PitchPage { Text = Text.Current.PremiumPrizeJawbone, ImageDrawableId = Resource.Drawable.S_Jawbone };
                        pitchPages.Add(jawbone);

                        var bivan = new PitchPage { Text = Text.Current.PremiumPrizeBivan, ImageDrawableId = Resource.Drawable.S_Bivendum };
                        pitchPages.Add(bivan);
                    }
                    else
                    {
                        var premium = new PitchPage { Text = Text.Language == "en" ? Text.Current.PremiumMaySaleText : Text.Current.RegularSaleDefaultText, ImageDrawableId = Resource.Drawable.S_3_days };                        
                        pitchPages.Add(premium);
                    }
                }
                else
                {
                    var premium = new PitchPage { Text = Text.Current.RegularSaleDefaultText, ImageDrawableId = Resource.Drawable.S_Premium };
                    pitchPages.Add(premium);
                }
            }

            return pitchPages;
        }

        public Boolean IsPromoActive(Context context)
        {
            return IsWalletPromoEnabled(context);
        }

        /// <summary>
        /// With the wallet promo on, the year button uses the year image and the unlimited button
        /// uses the one-year image (see `GetUnlimitedBtnImage`).
        /// </summary>
        public Int32 GetOneYearBtnImage(Context context)
        {
            return IsWalletPromoEnabled(context) ? Resource.Drawable.yearbutton : Resource.Drawable.one_year;
        }

        public Int32 GetUnlimitedBtnImage(Context context)
        {
            return IsWalletPromoEnabled(context) ? Resource.Drawable.one_year : Resource.Drawable.unlimited;
        }

        public String GetSnippet6Message(Context context)
        {
            return IsWalletPromoEnabled(context) ? Text.Current.WalletSnippetMessage6 : Text.Current.SnippetMessage6;
        }

        public Int32 GetSnippet6DrawableId(Context context)
        {
            return Resource.Drawable.tipbigbelow;
        }

        /// <summary>
        /// Collapses wallet-specific ids to their base product, so MONTH_WALLET_PREMIUM becomes
        /// MONTH and UNLIM_WALLET_PREMIUM becomes UNLIMITED. Anything unlisted falls back to MONTH.
        /// </summary>
        private ProductId GetDefaultProductId(ProductId productId)
        {
            switch (productId)
            {
                case ProductId.MONTH:
                case ProductId.MONTH_WALLET_PREMIUM:
                    return ProductId.MONTH;
                case ProductId.YEAR:
                case ProductId.YEAR_WALLET_PREMIUM:
                    return ProductId.YEAR;
                case ProductId.UNLIMITED:
                case ProductId.UNLIM_WALLET_PREMIUM:
                case ProductId.UNLIMITED_WALLET_PREMIUM:
                    return ProductId.UNLIMITED;
                default:
                    return ProductId.MONTH;
            }
        }

        public String GetWalletPremiumScreenTextBottom(Context context)
        {
            return IsWalletPromoEnabled(context) ? Text.Current.WalletPremiumScreenTextBottom : Text.Current.AdvantageOfPremiumV2;
        }

        /// <summary>
        /// Formats the parsed amount in the product's currency. If the parsed amount is zero
        /// (magnitude at most 0.001), it shows the store's own price string instead.
        /// </summary>
        private String ParsePriceFromGpProduct(ProductDetails product)
        {
            var price = GetPriceFromProduct(product);
            var formattedPrice = currencyService.FormatMoney(price, product.Price_Currency_Code());
            if (Math.Abs(price) > 0.001m)
            {
                return formattedPrice;
            }
            else
            {
                return product.Price();
            }
        }

        /// <summary>
        /// Takes only the first substring that matches `AmountPattern`. If nothing matches, the
        /// parser receives an empty string.
        /// </summary>
        public decimal GetPriceFromProduct(ProductDetails product)
        {
            var matches = Regex.Match(product.Price(), AmountPattern);
            var amountString = matches.Success ? matches.Value : string.Empty;

            return amountParser.ParseAmountString(amountString, 3);
        }

        /// <summary>
        /// Does nothing if the product is not in the list. Otherwise it first writes the plain
        /// price; the wallet branch below may then replace it.
        /// </summary>
        public void SetPriceText(TextView textView, IList<ProductDetails> products, ProductId productId)
        {
            var product = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (product == null)
            {
                return;
            }

            textView.Text = ParsePriceFromGpProduct(product);
            if (IsWalletPromoEnabled(textView.Context))
            {
                var defaultProduct = products.FirstOrDefault(p => p.ProductId == GetDefaultProductId(productId).GetName());
                if (defaultProduct == null)
                {
                    return;
                }

                // Example: UNLIM_WALLET_PREMIUM maps to UNLIMITED, so both ids are present and
                // differ, and the view shows the base price above the sale price.
                // YEAR_WALLET_PREMIUM maps to YEAR and keeps the plain price.
                if (product.ProductId != defaultProduct.ProductId && defaultProduct.ProductId == ProductId.UNLIMITED.GetName())
                {
                    var originalPrice = ParsePriceFromGpProduct(defaultProduct);
                    var salePrice = ParsePriceFromGpProduct(product);
                    var combinedPricePattern = $"{originalPrice}<br>{salePrice}";
                    textView.SetText(Html.FromHtml(combinedPricePattern), TextView.BufferType.Spannable);
                    // The spans cover characters 0 to `originalPrice.Length`. This relies on the
                    // original price being the first line of the HTML-converted text, so it gets
                    // struck through, coloured red-orange and shrunk to 70%.
                    var spannableText = (ISpannable)textView.TextFormatted;
                    spannableText.SetSpan(new StrikethroughSpan(), 0, originalPrice.Length, SpanTypes.ExclusiveExclusive);
                    spannableText.SetSpan(new ForegroundColorSpan(textView.Context.Resources.GetColor(Resource.Color.red_orange_color)), 0, originalPrice.Length, SpanTypes.ExclusiveExclusive);
                    spannableText.SetSpan(new RelativeSizeSpan(0.7f), 0, originalPrice.Length, SpanTypes.ExclusiveExclusive);
                }
            }
        }

        /// <summary>
        /// Writes a per-month figure. Month products show their full price, year products show the
        /// price divided by 12 (1200 gives 100), and unlimited products always show zero.
        /// </summary>
        public void SetInfoText(TextView textView, IList<ProductDetails> products, ProductId productId)
        {
            var product = products.FirstOrDefault(p => p.ProductId == productId.GetName());
            if (product == null)
            {
                return;
            }

            switch (productId)
            {
                case ProductId.MONTH:
                case ProductId.MONTH_WALLET_PREMIUM:
                    textView.Text = $"{ParsePriceFromGpProduct(product)} / {Text.Current.Month.ToLower()}";
                    break;
                case ProductId.YEAR:
                case ProductId.YEAR_WALLET_PREMIUM:
                    var priceForMonth = GetPriceFromProduct(product) / 12;
                    textView.Text = $"{currencyService.FormatMoney(priceForMonth, product.Price_Currency_Code())} / {Text.Current.Month.ToLower()}";
                    break;
                case ProductId.UNLIMITED:
                case ProductId.UNLIM_WALLET_PREMIUM:
                case ProductId.UNLIMITED_WALLET_PREMIUM:
                    textView.Text = $"{currencyService.FormatMoney(0, product.Price_Currency_Code())} / {Text.Current.Month.ToLower()}";
                    break;
                default:
                    break;
            }
        }

        public String GetPriceText(ICollection<ProductDetails> products, ProductId productId)
        {
            return premiumTextFormmatter.SetPremiumBtnPrice(products, productId);
        }

        public String GetInfoText(ICollection<ProductDetails> products, ProductId productId)
        {
            return premiumTextFormmatter.FormatPremiumBtnInfo(products, productId);
        }

        /// <summary>
        /// Priority order is wallet promo, then Halloween, then regular sale, then the default tag.
        /// The two sale checks already exclude the wallet promo, so the order matters only for
        /// readability.
        /// </summary>
        public String GetUnlimitedTagText(Context context)
        {
            if (IsWalletPromoEnabled(context))
            {
                return $"{Text.Current.Wallet} {"-50%"}";
            }
            else if (IsHalloweenSaleEnabled(context))
            {
                return Text.Current.DiscountAndDesign;
            }
            else if (IsRegularSaleEnabled(context))
            {
                return saleManager.GetSaleType().Equals(RegularSaleType.MayProCamera) ? 
                    string.Format(Text.Current.Discount, 50) : Text.Current.RegularSaleDefaultBadge;
            }
            else
            {
                return Text.Current.Profitably;
            }
        }

        /// <summary>
        /// The "popular" tag is hidden while either sale is running.
        /// </summary>
        public String GetOneMonthTagText(Context context)
        {
            if (IsHalloweenSaleEnabled(context) || IsRegularSaleEnabled(context))
            {
                return String.Empty;
            }
            return Text.Current.Popular;
        }

        /// <summary>
        /// Both sale checks return false while `NeedShowSale` is true or the wallet promo is
        /// active. This keeps their layouts and tags apart from the sale title and the wallet
        /// pitch.
        /// </summary>
        public Boolean IsHalloweenSaleEnabled(Context context)
        {
            return halloweenSaleManager.IsSaleEnabled() && !saleService.NeedShowSale && !IsWalletPromoEnabled(context);
        }

        public Boolean IsRegularSaleEnabled(Context context)
        {
            return saleManager.IsSaleEnabled() && !saleService.NeedShowSale && !IsWalletPromoEnabled(context);
        }

        /// <summary>
        /// Halloween is checked before the regular sale, so when both managers report a sale, the
        /// Halloween layout wins.
        /// </summary>
        public Int32 GetNewPremiumLayoutId(Context context)
        {
            if (IsHalloweenSaleEnabled(context))
            {
                return Resource.Layout.fragment_new_premium_halloween;
            }
            if (IsRegularSaleEnabled(context))
            {
                return Resource.Layout.fragment_new_premium_regular_sale;
            }
            return Resource.Layout.fragment_new_premium;
        }

        /// <summary>
        /// Call this again whenever a promo or sale condition changes. Otherwise the cached
        /// provider and formatter keep reflecting the earlier state.
        /// </summary>
        public void ReinitFormatters()
        {
            inAppProvider = ResolveInappProvider();
            premiumTextFormmatter = ResolveTextFormatter();
        }

        private IInAppProvider ResolveInappProvider()
        {
            return inAppProviders.First(p => p.IsForConfiguration);
        }

        private IPremiumTextFormatter ResolveTextFormatter()
        {
            return textFormatters.First(f => f.IsForConfiguration);
        }

        public void FormatPremiumStrikeText(Context context, ISpannable spannable, String text, Int32 startStrikeIndex, Int32 endStrikeIndex)
        {
            premiumTextFormmatter.FormatPremiumStrikeText(context, spannable, text, startStrikeIndex, endStrikeIndex);
        }

        /// <summary>
        /// Only the Exp2 group of the March test gets the new pitch layout. All other groups keep
        /// the old one.
        /// </summary>
        public Int32 GetPitchLayoutId()
        {
            if (abTestingService.GetTestGroupForUserMarch2017() != ABCTest2017MarchGroup.Exp2)
            {
                return Resource.Layout.pager_premium_item_3;
            }
            return Resource.Layout.pager_premium_item_3_new;
        }

        public Int32 GetPitchPremiumButtonsId()
        {
            if (abTestingService.GetTestGroupForUserMarch2017() != ABCTest2017MarchGroup.Exp2)
            {
                return Resource.Layout.fragment_new_premium;
            }
            return Resource.Layout.fragment_new_premium_with_trial;
        }

        /// <summary>
        /// Runs MONTH and YEAR through the provider first, so the formatter finds the
        /// configuration-specific products in the list.
        /// </summary>
        public String[] GetCarouselBotTexts(ICollection<ProductDetails> products)
        {
            var monthProductId = inAppProvider.GetInappProductId(ProductId.MONTH);
            var yearProductId = inAppProvider.GetInappProductId(ProductId.YEAR);
            return premiumTextFormmatter.GetDiscountLabels(products, monthProductId, yearProductId);
        }
    }
}
