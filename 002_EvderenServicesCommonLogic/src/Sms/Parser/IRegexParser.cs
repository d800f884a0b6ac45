/*
 * Declares regular-expression helpers for SMS parsing: matching against a raw or escaped pattern,
 * with optional case-insensitivity. It also splits amount-with-currency text and exposes the
 * amount and currency patterns.
 */
using System.Text.RegularExpressions;

namespace Evderen.Services.CommonLogic.Sms.Parser
{
    public interface IRegexParser
    {
        Match ParseWithPatternEscape(string message, string pattern, bool ignoreCase = false);
        Match ParseWithPattern(string message, string pattern, bool ignoreCase = false);
        AmountCurrency SplitAmountAndCurrency(string amountWithCurrency);
        string GetAmountCurrencyPattern();
        string GetReverseAmountCurrencyPattern();
    }
}
