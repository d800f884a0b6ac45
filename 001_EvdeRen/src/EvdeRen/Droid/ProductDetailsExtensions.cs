/*
 * Reads a product's display price and currency code from its one-time offer. Without one, it uses
 * the first pricing phase of the first subscription offer, and it returns null when neither
 * exists.
 */
using System.Linq;
using Android.BillingClient.Api;

namespace EvdeRen.Droid
{
    public static class ProductDetailsExtensions
    {
        public static string Price(this ProductDetails product)
        {
            return product.GetOneTimePurchaseOfferDetails()?.FormattedPrice ?? FirstSubscriptionPhase(product)?.FormattedPrice;
        }

        public static string Price_Currency_Code(this ProductDetails product)
        {
            return product.GetOneTimePurchaseOfferDetails()?.PriceCurrencyCode ?? FirstSubscriptionPhase(product)?.PriceCurrencyCode;
        }

        private static ProductDetails.PricingPhase FirstSubscriptionPhase(ProductDetails product)
        {
            return product.GetSubscriptionOfferDetails()?.FirstOrDefault()?.PricingPhases.PricingPhaseList.FirstOrDefault();
        }
    }
}
