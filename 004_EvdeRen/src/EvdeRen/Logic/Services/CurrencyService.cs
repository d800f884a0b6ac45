/*
 * Wraps the rate and format services. It fills in the default currency from settings and the
 * culture from Text.CurrentCultureInfo, so callers pass only amounts and currency ids. In
 * SettingsService, the first read of the default currency stores the system currency. Formatting
 * methods fall back to that default whenever no currency id is given.
 */
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Currencies;

namespace EvdeRen.Logic.Services
{
    public class CurrencyService : ICurrencyService
    {
        private readonly ICurrencyRateService currencyRateService;
        private readonly ICurrencyFormatService currencyFormatService;
        private readonly ISettingsService settingsService;

        public CurrencyService(ICurrencyRateService currencyRateService,
            ICurrencyFormatService currencyFormatService,
            ISettingsService settingsService)
        {
            this.currencyRateService = currencyRateService;
            this.currencyFormatService = currencyFormatService;
            this.settingsService = settingsService;
        }

        public string DefaultCurrencyCode
        {
            get { return settingsService.CurrencyId; }
            // Writing here changes the currency that every later call without an explicit currency
            // id uses.
            set { settingsService.CurrencyId = value; }
        }

        public string AmountDescription(Category category, AmountDescriptionMode displayMode)
        {
            switch (displayMode)
            {
                case AmountDescriptionMode.LimitAmountOnly:
                    return FormatMoney(category.LimitAmount, category.CurrencyId);
                case AmountDescriptionMode.Remaining:
                    // Remaining prefers the periodized limit and falls back to the plain limit
                    // when the periodized one is zero. For example, periodized 0, limit 500 and
                    // spent 120 formats 380, while spent 620 formats -120.
                    var limit = category.PeriodizedLimitAmount != 0 ? category.PeriodizedLimitAmount : category.LimitAmount;
                    // An empty string is returned when there is no limit at all or the user has
                    // switched budget values off for the main screen.
                    return limit == 0 || !settingsService.ShowBudgettingValuesInMainScreen ? string.Empty : FormatMoney(limit - category.Amount, category.CurrencyId);
                // Any other mode, including values not listed, shows the category's own amount.
                default:
                    return FormatMoney(category.Amount, category.CurrencyId);
            }
        }

        public string GetSymbol(string currencyCode)
        {
            return currencyFormatService.GetSign(currencyCode);
        }

        public decimal ConvertToDefault(decimal amount, string currencyId)
        {
            return currencyRateService.ConvertToDefault(amount, currencyId, DefaultCurrencyCode);
        }

        public decimal ConvertToAnotherCurrency(decimal amount, string sourceCurrencyId, string destinationCurrencyId)
        {
            // Unlike GetReverseCrossRate, this call also hands the rate service the current
            // default currency code.
            return currencyRateService.ConvertToAnotherCurrency(amount, sourceCurrencyId, destinationCurrencyId, DefaultCurrencyCode);
        }

        public decimal DefaultAmountForTransaction(decimal srcAmount, string srcCurrencyId, decimal dstAmount, string dstCurrencyId)
        {
            return currencyRateService.DefaultAmountForTransaction(srcAmount, srcCurrencyId, dstAmount, dstCurrencyId, DefaultCurrencyCode);
        }

        public decimal GetReverseCrossRate(decimal sourceAmount, string sourceCurrencyId, decimal destinationAmount,
            string destinationCurrencyId, string fromCurrencyId, string toCurrencyId)
        {
            return currencyRateService.GetReverseCrossRate(sourceAmount, sourceCurrencyId, destinationAmount,
                destinationCurrencyId, fromCurrencyId, toCurrencyId);
        }

        public string FormatMoney(decimal amount, string currencyId = null)
        {
            // Only null selects the default currency; an empty string is passed through to the
            // formatter unchanged.
            return currencyFormatService.Format(amount, Text.CurrentCultureInfo, currencyId ?? DefaultCurrencyCode);
        }

        public string FormatMoneyWithoutCurrency(decimal amount)
        {
            // Formatting here uses only the culture, with no currency symbol and no default
            // currency involved.
            return currencyFormatService.FormatMoneyWithoutCurrency(amount, Text.CurrentCultureInfo);
        }

        public string FormatMoneyWithSign(decimal amount, string currencyId = null)
        {
            return currencyFormatService.FormatMoneyWithSign(amount, Text.CurrentCultureInfo, currencyId ?? DefaultCurrencyCode);
        }
    }
}
