/*
 * Turns user-typed amount text into a nullable decimal and pairs it with a Text.Current message,
 * so callers get either a value with an empty message or null with a reason.
 */
using System;

using EvdeRen.Data;

using static EvdeRen.Data.Text;

namespace EvdeRen.Logic
{
	public class AmountValidator : IAmountValidator
	{
        public static decimal? GetDecimalValue(string text)
        {
            if (string.IsNullOrEmpty(text))
                return null;

            // Both '.' and ',' become the current decimal separator, so "12,5" and "12.5" both
            // parse as 12.5.
            text = text.Replace(".", CurrentNumberFormat.NumberDecimalSeparator)
                       .Replace(",", CurrentNumberFormat.NumberDecimalSeparator);

            decimal result;

            if (!string.IsNullOrEmpty(text) &&
                decimal.TryParse(text, System.Globalization.NumberStyles.AllowDecimalPoint | System.Globalization.NumberStyles.AllowLeadingSign, CurrentNumberFormat, out result))
                return result;
            else
                return null;
        }

	    public decimal? Parse(string amount)
		{
			return GetDecimalValue(amount); 	
		}

	    public Tuple<decimal?,string> Validate(string strAmount, bool allowNegative = true)
		{
            // Empty or null input counts as a valid zero, not as an error.
            if (string.IsNullOrEmpty(strAmount))
                return new Tuple<decimal?, string>(0, string.Empty);

            var amount = this.Parse(strAmount);
		    
            if (!amount.HasValue)
                return new Tuple<decimal?, string>(default(decimal?), Text.Current.WrongAmount);

		    // A negative amount fails only when allowNegative is false; zero always passes this
		    // check.
		    if (amount.HasValue && Math.Sign(amount.Value) == -1 && !allowNegative)
		        return new Tuple<decimal?, string>(default(decimal?), Text.Current.NegativeAmount);

            return new Tuple<decimal?, string>(amount, string.Empty);

        }
	} 
}
