/*
 * Price helpers for Play Billing products: read a price as a decimal or as text, and colour a text
 * span with a strikethrough range.
 */
using Android.BillingClient.Api;
using Android.Content;
using Android.Text;
using Color = Android.Graphics.Color;

namespace EvdeRen.Droid.Classes.Premium.TextFormatters
{
    public interface IBasePremiumtextFormatter
    {
        decimal GetPriceFromProduct(ProductDetails product);

        string ParsePriceFromGpProduct(ProductDetails product);

        void FormatPremiumStrikeTextWithColor(Context context, ISpannable spannable, string text, int startStrikeIndex, int endStrikeIndex, Color foregroundColor, Color strikeColor);
    }
}
