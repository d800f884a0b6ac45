/*
 * Converts amounts between currencies using a rate table read once from ICurrencyValuesStorage.
 * Each rate is treated as units of that currency per one USD. A conversion divides by the source
 * rate and multiplies by the destination rate, skipping USD and any code missing from the table.
 * The transaction helpers prefer amounts already recorded in the target currency and fall back to
 * the table only when none applies.
 */
using Evderen.Services.CommonLogic.Settings;

namespace Evderen.Services.CommonLogic.Currencies
{
    public class CurrencyRateService:ICurrencyRateService
    {
        private const string defaultCurrencyCodeForRates = "USD";
        private Dictionary<string, decimal> rates;

        public CurrencyRateService(ICurrencyValuesStorage currencyValuesStorage)
        {
            rates = currencyValuesStorage.SelectRates();
        }

        /// <summary>
        /// Virtual, so a subclass can supply other rates. The conversion methods read rates only
        /// through this call.
        /// </summary>
        public virtual Dictionary<string, decimal> GetRates()
        {
            return rates;
        }

        public decimal ConvertToDefault(decimal amount, string currencyId, string defaultCurrencyId)
        {
            if (currencyId != defaultCurrencyId)
                return ConvertToAnotherCurrency(amount, currencyId, defaultCurrencyId, defaultCurrencyId);

            return amount;
        }

        public decimal ConvertToAnotherCurrency(decimal amount, string sourceCurrencyId, string destinationCurrencyId, string defaultCurrencyId)
        {
            var result = amount;

            if (sourceCurrencyId == defaultCurrencyId && destinationCurrencyId == defaultCurrencyId)
                return result;

            var currencyRates = GetRates();

            // With EUR at 0.9 and GBP at 0.8, 100 EUR becomes 111.11 USD here and 88.89 GBP below.
            // A source rate of zero makes the decimal division throw DivideByZeroException.
            if ((sourceCurrencyId != defaultCurrencyCodeForRates) && currencyRates.ContainsKey(sourceCurrencyId))
                result /= currencyRates[sourceCurrencyId];

            if ((destinationCurrencyId != defaultCurrencyCodeForRates) && currencyRates.ContainsKey(destinationCurrencyId))
                result *= currencyRates[destinationCurrencyId];

            return result;
        }

        public decimal DefaultAmountForTransaction(decimal sourceAmount,
            string sourceCurrencyId,
            decimal destinationAmount,
            string destinationCurrencyId,
            string defaultCurrencyId
            )
        {
            // Recorded amounts take priority over conversion, so a transfer that is already in the
            // default currency on either side keeps its exact figure.
            if (sourceCurrencyId == defaultCurrencyId)
            {
                return sourceAmount;
            }

            if (destinationCurrencyId == defaultCurrencyId)
            {
                return destinationAmount;
            }

            return ConvertToDefault(sourceAmount, sourceCurrencyId, defaultCurrencyId);
        }

        /// <summary>
        /// The rate is 1 when the destination is already the target currency. When source and
        /// destination differ and are both in the from/to pair, the transaction's own ratio is
        /// used: from USD to EUR, a source of 90 EUR and a destination of 100 USD give 0.9.
        /// Otherwise the table gives toRate / fromRate, and a code missing from the table yields 0
        /// through the catch.
        /// </summary>
        public decimal GetReverseCrossRate(decimal sourceAmount, string sourceCurrencyId,
         decimal destinationAmount, string destinationCurrencyId, string fromCurrencyId, string toCurrencyId)
        {
            decimal rate;

            if (destinationCurrencyId == toCurrencyId)
            {
                rate = 1;
            }
            //check vice versa
            else if (
                !string.IsNullOrWhiteSpace(sourceCurrencyId) &&
                (sourceCurrencyId != destinationCurrencyId) &&
                (new[] { fromCurrencyId, toCurrencyId }.Any(x => x == sourceCurrencyId)) &&
                (new[] { fromCurrencyId, toCurrencyId }.Any(x => x == destinationCurrencyId))
                )
            {
                rate = destinationAmount == 0 ? 0 : (sourceAmount / destinationAmount);
            }
            else
            {
                try
                {
                    var rates = this.GetRates();

                    var fromRate = rates[destinationCurrencyId];
                    var toRate = rates[toCurrencyId];

                    rate = fromRate != 0 ? (toRate / fromRate) : 0;
                }
                catch (Exception)
                {
                    rate = 0;
                }
            }

            return rate;
        }
    }
}
