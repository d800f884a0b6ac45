/*
 * Declares the promotion services the premium screens use. These cover whether sales and
 * announcements are active and which product ids, layouts, images and texts apply while a promo
 * runs. They also cover analytics logging and the price and info texts built from billing product
 * details.
 */
using System.Collections.Generic;
using Android.BillingClient.Api;
using Android.Content;
using Android.Text;
using Android.Widget;
using EvdeRen.Logic;
using EvdeRen.Purchases;

namespace EvdeRen.Droid.Promo
{
    public interface IPromoManager
    {
        bool AnnouncementEnabled { get; }

        ProductId GetInappProductId(Context context, ProductId productId);

        void LogPromoEvent(Context context, AnalyticEventEnum analyticEvent);

        string GetTitle();

        float GetTitleTextSize();

        bool IsWalletPromoEnabled(Context context);

        IList<PitchPage> GetSalePitchPages(Context context);

        bool IsPromoActive(Context context);

        int GetOneYearBtnImage(Context context);

        int GetUnlimitedBtnImage(Context context);

        string GetSnippet6Message(Context context);

        int GetSnippet6DrawableId(Context context);

        string GetWalletPremiumScreenTextBottom(Context context);

        /// <summary>
        /// The Set methods write into a TextView from an IList of products. The matching Get
        /// methods below take an ICollection and return the string instead.
        /// </summary>
        void SetPriceText(TextView textView, IList<ProductDetails> products, ProductId productId);

        void SetInfoText(TextView textView, IList<ProductDetails> products, ProductId productId);

        string GetPriceText(ICollection<ProductDetails> products, ProductId productId);

        string GetInfoText(ICollection<ProductDetails> products, ProductId productId);

        string GetUnlimitedTagText(Context context);

        string GetOneMonthTagText(Context context);

        bool IsHalloweenSaleEnabled(Context context);

        bool IsRegularSaleEnabled(Context context);

        int GetNewPremiumLayoutId(Context context);

        void ReinitFormatters();

        void FormatPremiumStrikeText(Context context, ISpannable spannable, string text, int startStrikeIndex, int endStrikeIndex);

        int GetPitchLayoutId();

        /// <summary>
        /// Takes only product details, so the carousel texts are built from billing data without a
        /// Context.
        /// </summary>
        string[] GetCarouselBotTexts(ICollection<ProductDetails> products);
    }
}
