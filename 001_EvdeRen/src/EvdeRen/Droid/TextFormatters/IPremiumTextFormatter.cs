/*
 * Contract for formatting premium purchase text from billing ProductDetails: button info and price
 * strings for one ProductId, strike-through styling applied to a spannable, and discount labels
 * built from a month and a year product.
 */
using System.Collections.Generic;
using Android.BillingClient.Api;
using Android.Content;
using Android.Text;
using EvdeRen.Purchases;

namespace EvdeRen.Droid.TextFormatters;

public interface IPremiumTextFormatter
{
    /// <summary>
    ///     Флаг, указывающий к какой конфигурации принадлежит данная реализация.
    ///     True - если к RuConfiguration.
    /// </summary>
    bool IsForConfiguration { get; }

    string FormatPremiumBtnInfo(ICollection<ProductDetails> products, ProductId productId);
    /// <summary>
    /// Despite the Set prefix, this returns a string and takes no target to modify.
    /// </summary>
    string SetPremiumBtnPrice(ICollection<ProductDetails> products, ProductId productId);

    /// <summary>
    /// Returns void, so its only visible effect is through the ISpannable it is passed.
    /// </summary>
    void FormatPremiumStrikeText(
        Context context,
        ISpannable textViewSpannable,
        string text,
        int startStrikeIndex,
        int endStrikeIndex);

    string[] GetDiscountLabels(
        ICollection<ProductDetails> products, ProductId monthProductId, ProductId yearProductId);
}
