/*
 * Extracts the monetary amount from an SMS text. The regex parser first isolates the amount and
 * currency, and ParseAmountString then turns the amount text into a decimal, deciding which
 * separator is decimal and which group thousands. Unreadable input yields 0 rather than an
 * exception.
 */
using System.Globalization;
using System.Linq;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    public class AmountParser : IAmountParser
    {
        private readonly IRegexParser regexParser;

        public AmountParser(IRegexParser regexParser)
        {
            this.regexParser = regexParser;
        }

        public decimal Parse(string message)
        {
            var amountCurrency = regexParser.SplitAmountAndCurrency(message);
            // A message with no recognisable amount-and-currency pair gives 0, which
            // SmsMetaInfoFactory treats as a failed parse.
            return amountCurrency == null ? 0 : ParseAmountString(amountCurrency.Amount);
        }

        // A separator followed by fewer than n digits is the decimal one; the others group thousands.
        public decimal ParseAmountString(string value, int n = 3)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }

            // Only digits, dots and commas are kept, so currency symbols, spaces and signs are
            // dropped before parsing.
            var digits = new string(value.Where(ch => char.IsDigit(ch) || ch == '.' || ch == ',').ToArray());
            var lastSeparator = digits.LastIndexOfAny(new[] { '.', ',' });
            string integerPart = digits, fractionPart = string.Empty;
            // With the default n = 3: for "1,234.56" the last separator has 2 digits after it, so
            // the value is 1234.56. For "1.234" it has 3, so the whole string is the integer 1234.
            // For "12,5" the result is 12.5.
            if (lastSeparator >= 0 && digits.Length - lastSeparator - 1 < n)
            {
                integerPart = digits.Substring(0, lastSeparator);
                fractionPart = digits.Substring(lastSeparator + 1);
            }

            integerPart = integerPart.Replace(".", string.Empty).Replace(",", string.Empty);
            decimal result;
            // If parsing fails, for example on an empty digit string, TryParse leaves result at 0,
            // which is returned.
            decimal.TryParse(integerPart + (fractionPart.Length > 0 ? "." + fractionPart : string.Empty),
                NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out result);
            return result;
        }
    }
}
