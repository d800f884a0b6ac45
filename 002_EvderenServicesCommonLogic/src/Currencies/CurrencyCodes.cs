/*
 * Maps the currency words and signs that banks use in SMS to ISO codes, ignoring case. It also
 * decides whether a Belarusian rouble mention means the old code or the redenominated one.
 */
using System;
using System.Collections.Generic;

namespace Evderen.Services.CommonLogic.Currencies
{
    public static class CurrencyCodes
    {
        // Belarus replaced BYR with BYN (10000:1) on 1 July 2016.
        private static readonly DateTime ByrDenominationDate = new DateTime(2016, 7, 1);

        // Currency names and signs as banks write them in SMS, mapped to the ISO code.
        public static readonly Dictionary<string, string> CurrencyAliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"USD", "USD"}, {"EUR", "EUR"}, {"RUB", "RUB"}, {"RUR", "RUB"}, {"руб", "RUB"}, {"р", "RUB"},
            {"UAH", "UAH"}, {"грн", "UAH"}, {"BYN", "BYN"}, {"BYR", "BYR"}, {"KZT", "KZT"}, {"тенге", "KZT"},
            {"GBP", "GBP"}, {"CHF", "CHF"}, {"PLN", "PLN"}, {"zł", "PLN"}, {"CZK", "CZK"}, {"Kč", "CZK"},
            {"TRY", "TRY"}, {"GEL", "GEL"}, {"AMD", "AMD"}, {"AZN", "AZN"}, {"MDL", "MDL"}, {"KGS", "KGS"},
            {"UZS", "UZS"}, {"CNY", "CNY"}, {"JPY", "JPY"}, {"INR", "INR"}, {"долл", "USD"}, {"евро", "EUR"}
        };

        public static string ResolveByrOrByn()
        {
            // The device's current clock decides this, not the message date, so an old SMS parsed
            // today still resolves to BYN.
            return DateTime.Now >= ByrDenominationDate ? "BYN" : "BYR";
        }
    }
}
