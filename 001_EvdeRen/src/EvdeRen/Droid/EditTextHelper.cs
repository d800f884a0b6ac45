/*
 * Extension helpers that fit a TextView's text to its width by lowering the size in dp, and that
 * turn '.' or ',' in an amount string into the current culture's decimal separator.
 */
namespace EvdeRen.Droid
{
    using System;

    using Android.Graphics;
    using Android.OS;
    using Android.Provider;
    using Android.Telephony;
    using Android.Util;
    using Android.Views;
    using Android.Widget;


    using Data;

    using Color = System.Drawing.Color;
    using Debug = System.Diagnostics.Debug;

    public static class EditTextHelper
    {
        /// <summary>
        /// An EditText is a TextView, so this only forwards.
        /// </summary>
        public static void ScaleTextSize(this EditText editText, int desiredDp, int minDpTextSize, int editTextWidth = 0)
        {
            ScaleTextSize((TextView)editText, desiredDp, minDpTextSize, editTextWidth);
        }

        /// <summary>
        /// An editTextWidth of 0 means the view's current Width, which is 0 before layout. The text
        /// is measured with a Paint in the view's typeface. While it is too wide and desiredDp is
        /// at least minDpTextSize, the size steps down one dp, and the last value is applied in dp.
        /// </summary>
        public static void ScaleTextSize(this TextView txtView, int desiredDp, int minDpTextSize, int editTextWidth = 0)
        {
            var availableWidth = 0;
            if (editTextWidth != 0)
            {
                availableWidth = editTextWidth - txtView.PaddingLeft - txtView.PaddingRight;
            }
            else
            {
                availableWidth = txtView.Width - txtView.PaddingLeft - txtView.PaddingRight;
            }

            var paint = new Paint
                {
                    AntiAlias = true, Color = Android.Graphics.Color.Rgb(97, 97, 97), TextSize = MultipleScreens.DpToPx(desiredDp)
                };
            paint.SetTypeface(txtView.Typeface);

            txtView.SetTextSize(ComplexUnitType.Dip, desiredDp);
            
            var textWidth = paint.MeasureText(txtView.Text);
            var textHeight = Math.Abs(paint.GetFontMetrics().Descent + paint.GetFontMetrics().Ascent);

            while (textWidth > availableWidth - txtView.PaddingRight - txtView.PaddingLeft &&
                   desiredDp >= minDpTextSize)
            {
                paint.TextSize = MultipleScreens.DpToPx(desiredDp--);
                textWidth = paint.MeasureText(txtView.Text);
            }

            txtView.SetTextSize(ComplexUnitType.Dip, desiredDp);
        }

        /// <summary>
        /// With "," as the current separator, "12.50" becomes "12,50", and any comma already
        /// present is rewritten to that same separator.
        /// </summary>
        public static string FormatWithCulture(string amount)
        {
            return amount.Replace(".", Text.CurrentNumberFormat.NumberDecimalSeparator).
                Replace(",", Text.CurrentNumberFormat.NumberDecimalSeparator);
        }

    }
}
