/*
 * Declares currency display helpers: sign and format lookup by currency id, formatting amounts
 * with a locale name or an IFormatProvider, with or without a currency marker, and overriding
 * signs.
 */
using System;
using System.Collections.Generic;

namespace Evderen.Services.CommonLogic.Currencies
{
    public interface ICurrencyFormatService
    {
        string GetSign(string currencyId);
        string GetFormat(string currencyId);
        string Format(decimal amount, string locale, string currencyId);
        string Format(decimal amount, IFormatProvider formatProvider, string currencyId);
        string FormatMoneyWithSign(decimal amount, IFormatProvider formatProvider, string currencyId);
        string FormatMoneyWithoutCurrency(decimal amount, IFormatProvider formatProvider);
        Dictionary<string, string> SelectAllSigns();
        /// <summary>
        /// Patches use the same string-to-string shape that SelectAllSigns returns.
        /// </summary>
        void SetSignPatches(Dictionary<string, string> patches);
    }
}
