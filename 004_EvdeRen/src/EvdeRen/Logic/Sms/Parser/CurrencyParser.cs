/*
 * Finds the currency in an SMS text and returns its ISO code. The regex parser first splits off
 * the amount and currency word, then the alias table maps that word to a code. Null comes back
 * when nothing matches or the word is not a known alias.
 */
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Sms.Parser;

namespace EvdeRen.Logic.Sms
{
    public class CurrencyParser : ICurrencyParser
    {
        private readonly IRegexParser regexParser;

        public CurrencyParser(IRegexParser regexParser)
        {
            this.regexParser = regexParser;
        }

        public string Parse(string message)
        {
            var amountCurrency = regexParser.SplitAmountAndCurrency(message);
            string code;
            if (amountCurrency == null || !CurrencyCodes.CurrencyAliases.TryGetValue(amountCurrency.Currency, out code))
            {
                return null;
            }

            // BYR and BYN are both resolved by the current date, so a message that says BYR still
            // yields BYN today.
            return code == "BYR" || code == "BYN" ? CurrencyCodes.ResolveByrOrByn() : code;
        }
    }
}
