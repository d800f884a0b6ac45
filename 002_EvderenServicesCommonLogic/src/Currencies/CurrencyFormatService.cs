/*
 * Turns decimal amounts into display strings with a currency sign. The sign and pattern tables are
 * loaded once from ICurrencyKeyStorage in the constructor, and signs can be patched later through
 * SetSignPatches. Format rounds and compacts the absolute amount with GetRoundedAmount, fills the
 * currency's pattern with that text as {0} and the sign as {1}, and then prefixes a minus for
 * negative amounts. The other public formatters build on these same steps.
 */
using Evderen.Services.CommonLogic.Interfaces;
using ILogger = Evderen.Services.CommonLogic.Interfaces.ILogger;

namespace Evderen.Services.CommonLogic.Currencies
{
    public class CurrencyFormatService : ICurrencyFormatService
    {
        private readonly ILogger logger;

        /// <summary>
        /// GetSign upper-cases the id before lookup, so only upper-case keys in this table are
        /// reachable through it.
        /// </summary>
        private readonly Dictionary<string, string> currencySigns;

        /// <summary>
        /// Unlike signs, formats are looked up with the id exactly as given, so its case must match
        /// the key.
        /// </summary>
        private readonly Dictionary<string, string> currencyFormats;

        /// <summary>
        /// The default pattern puts the amount first, then the mark, a space and the sign.
        /// </summary>
        private const string defaultCurrencyFormat = "{0}\u200E {1}"; // \u200E - left-to-right mark (LRM)

        /// <summary>
        /// Adds or replaces entries in the sign table. SelectAllSigns returns this same dictionary,
        /// so callers see the patched signs.
        /// </summary>
        public void SetSignPatches(Dictionary<string, string> patches)
        {
            foreach (var keyValue in patches)
            {
                currencySigns[keyValue.Key] = keyValue.Value;
            }
        }

        public string GetSign(string currencyId)
        {
            if (string.IsNullOrEmpty(currencyId)) return string.Empty;
            var key = currencyId.ToUpperInvariant();
            if (!currencySigns.ContainsKey(key)) return string.Empty;
            return currencySigns[key];
        }

        public CurrencyFormatService(ILogger logger, ICurrencyKeyStorage currencyKeyStorage)
        {
            this.logger = logger;
            currencySigns = currencyKeyStorage.SelectAllSigns();
            currencyFormats = currencyKeyStorage.SelectAllFormats();
        }

        public string Format(decimal amount, string locale, string currencyId)
        {
            // An unknown locale name makes the CultureInfo constructor throw
            // CultureNotFoundException before any formatting happens.
            return Format(amount, new System.Globalization.CultureInfo(locale), currencyId);
        }

        public Dictionary<string, string> SelectAllSigns()
        {
            return currencySigns;
        }

        public string FormatMoneyWithSign(decimal amount, IFormatProvider formatProvider, string currencyId)
        {
            if (string.IsNullOrEmpty(currencyId))
            {
                throw new ArgumentNullException(nameof(currencyId));
            }
            // Only positive amounts get a '+'. Zero gets no sign, and negative amounts get their
            // '-' from Format.
            return (amount > 0 ? "+" : "") + Format(amount, formatProvider, currencyId);
        }

        public string FormatMoneyWithoutCurrency(decimal amount, IFormatProvider formatProvider)
        {
            var absAmount = Math.Abs(amount);
            // Math.Round uses banker's rounding here, so 2.5 becomes 2. Because the result is a
            // whole number, GetRoundedAmount never shows cents for it.
            var roundedAmount = Math.Round(absAmount);
            var result = GetRoundedAmount(roundedAmount, formatProvider);
            if (amount < 0)
                result = "-" + result;

            return result;
        }

        public string GetFormat(string currencyId)
        {
            if (currencyId != null && this.currencyFormats.ContainsKey(currencyId))
            {
                return this.currencyFormats[currencyId];
            }
            return defaultCurrencyFormat;
        }

        public string Format(decimal amount, IFormatProvider formatProvider, string currencyId)
        {
            if (string.IsNullOrEmpty(currencyId))
            {
                throw new ArgumentNullException(nameof(currencyId));
            }

            string result = GetRoundedAmount(Math.Abs(amount), formatProvider);
            try
            {
                // If currency determined - format sign
                if (!string.IsNullOrEmpty(currencyId))
                {
                    result = string.Format(this.GetFormat(currencyId), result, this.GetSign(currencyId));
                }

                // Negative check
                if (amount < 0)
                    result = "-" + result;
            }
            catch (Exception ex)
            {
                // A pattern that string.Format rejects, such as one that refers to {2}, lands
                // here, and the caller gets "0".
                logger.Error(string.Format("CurrencyService::FormatMoney, amount ={0}, currencyId ={1}", amount, currencyId), ex);
                return "0";
            }

            return result;
        }

        /// <summary>
        /// Picks a format tier by size. Below 1000, and again below 99999.995, cents appear only
        /// for fractional values. Up to 999999.5 whole units are shown. Above that come thousands
        /// with k, then millions with one optional decimal or whole millions with M, and finally
        /// the fixed text 99999M+. For example, 2,500,000 is divided down to 2500 and gets the k
        /// suffix.
        /// </summary>
        private static string GetRoundedAmount(decimal amount, IFormatProvider formatProvider)
        {
            string symbol = "";
            try
            {
                amount = Math.Round(amount, 2);

                string formatString;

                if (amount < 1000)
                {
                    if (amount == Math.Truncate(amount))
                        formatString = " ##0";
                    else  //fractional value, show cents
                        formatString = " ##0.00";
                }
                else if (amount < 99999.995m)
                {
                    if (amount == Math.Truncate(amount))
                        formatString = " ## ##0";
                    else  //fractional value, show cents
                        formatString = " ## ##0.00";
                }
                else if (amount < 999999.5m)
                {
                    amount = amount / 1;
                    formatString = " ### ##0";

                }
                else if (amount < 99999500m)
                {
                    // Each upper bound sits just below the value that would round up into the next
                    // unit. For example, 99,999,499 becomes 99999.499, which still rounds to a
                    // five-digit thousands figure.
                    amount = amount / 1000;
                    formatString = " ## ##0";
                    symbol = "k";
                }
                else if (amount < 999950000m)
                {
                    amount = amount / 1000000;
                    formatString = " # ##0.#";
                    symbol = "M";

                }
                else if (amount < 99999500000m)
                {
                    amount = amount / 1000000;
                    formatString = " ## ##0";
                    symbol = "M";
                }
                else
                {
                    amount = 99999;
                    formatString = " ## ##0";
                    symbol = "M+";
                }

                return amount.ToString(formatString, formatProvider) + symbol;
            }
            catch (Exception)
            {
                return "0";
            }
        }
    }
}
