/*
 * Maps ProductId values to store product id strings. Listed products use fixed names from the
 * table; any other value is built from the shared prefix and the enum name.
 */
using System.Collections.Generic;

namespace EvdeRen.Purchases
{
    public static class ProductIdExtensions
    {
        private const string Prefix = "com.torrovan.evderen.material.";

        private static readonly Dictionary<ProductId, string> KnownSkus = new Dictionary<ProductId, string>
        {
            { ProductId.PremiumMonth, Prefix + "premium.month.2016" },
            { ProductId.PremiumYear, Prefix + "premium.year.2016" },
            { ProductId.PremiumYear4DayOD, Prefix + "premium.year.4day.2016" },
            { ProductId.PremiumYearSnippetAndOD, Prefix + "premium.year.snippet.2016" },
            { ProductId.PremiumUnlimWallet, Prefix + "premium.unlim.wallet.2016" },
            { ProductId.PremiumUnlimitedSale, Prefix + "premium.unlim.sale.2016" },
            { ProductId.PlatinumMonth, Prefix + "platinum.month.2016" },
            { ProductId.PlatinumTrial7OD, Prefix + "platinum.month.trial7.2016" },
            { ProductId.PlatinumYear, Prefix + "platinum.year.2016" },
        };

        public static string GetName(this ProductId productId)
        {
            // For a value missing from the table the result is Prefix plus the enum name in lower
            // case, so renaming such an enum member changes its product id.
            return KnownSkus.TryGetValue(productId, out var sku) ? sku : Prefix + productId.ToString().ToLowerInvariant();
        }
    }
}
