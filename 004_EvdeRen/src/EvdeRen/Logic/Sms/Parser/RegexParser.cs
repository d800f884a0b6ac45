/*
 * Builds the regular expressions that find an amount next to a currency word in SMS text and runs
 * them with culture-invariant options. SplitAmountAndCurrency tries amount-then-currency first and
 * currency-then-amount second. It returns both matched strings unconverted, or null when neither
 * order matches.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    public class RegexParser : IRegexParser
    {
        /// <summary>
        /// Matches either thousand-grouped digits, separated by a space, no-break space,
        /// apostrophe, dot or comma and with up to two decimals (such as 1 234,56), or plain digits
        /// such as 1234.5.
        /// </summary>
        private const string AmountGroup = @"(?<amount>\d{1,3}(?:[ \u00A0'.,]\d{3})*(?:[.,]\d{1,2})?|\d+(?:[.,]\d{1,2})?)";

        /// <summary>
        /// Longer aliases are placed first so that the alternation prefers them over their
        /// prefixes. The lookahead rejects a currency followed by a letter, so the short alias р
        /// inside a longer word is not taken.
        /// </summary>
        private static readonly string CurrencyGroup = "(?<currency>" + string.Join("|",
            CurrencyCodes.CurrencyAliases.Keys.OrderByDescending(k => k.Length).Select(Regex.Escape)) + @")(?![\p{L}])";

        public Match ParseWithPatternEscape(string message, string pattern, bool ignoreCase = false)
        {
            return ParseWithPattern(message, Regex.Escape(pattern ?? string.Empty), ignoreCase);
        }

        public Match ParseWithPattern(string message, string pattern, bool ignoreCase = false)
        {
            var options = ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None;
            return Regex.Match(message ?? string.Empty, pattern ?? string.Empty, options | RegexOptions.CultureInvariant);
        }

        public AmountCurrency SplitAmountAndCurrency(string amountWithCurrency)
        {
            var match = ParseWithPattern(amountWithCurrency, GetAmountCurrencyPattern(), true);
            if (!match.Success)
            {
                match = ParseWithPattern(amountWithCurrency, GetReverseAmountCurrencyPattern(), true);
            }

            if (!match.Success)
            {
                return null;
            }

            return new AmountCurrency { Amount = match.Groups["amount"].Value, Currency = match.Groups["currency"].Value };
        }

        public string GetAmountCurrencyPattern()
        {
            return @"(?<![\d\p{L}])" + AmountGroup + @"\s?" + CurrencyGroup;
        }

        public string GetReverseAmountCurrencyPattern()
        {
            return @"(?<![\p{L}])" + CurrencyGroup + @"\.?\s?" + AmountGroup + @"(?!\d)";
        }
    }
}
