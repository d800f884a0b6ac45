/*
 * Declares currency conversion between arbitrary currencies, with most calls taking the default
 * currency id as a common reference.
 */
namespace Evderen.Services.CommonLogic.Currencies
{
    public interface ICurrencyRateService
    {
        decimal ConvertToDefault(decimal amount, string currencyId, string defaultCurrencyId);
        decimal ConvertToAnotherCurrency(decimal amount, string sourceCurrencyId, string destinationCurrencyId, string defaultCurrencyId);
        decimal DefaultAmountForTransaction(decimal sourceAmount, string sourceCurrencyId, decimal destinationAmount, string destinationCurrencyId, string defaultCurrencyId);
        /// <summary>
        /// Receives both amounts of a transaction alongside a separate from and to currency pair,
        /// and takes no default currency id.
        /// </summary>
        decimal GetReverseCrossRate(decimal sourceAmount, string sourceCurrencyId, decimal destinationAmount, string destinationCurrencyId, string fromCurrencyId, string toCurrencyId);
    }
}
