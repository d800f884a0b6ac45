/*
 * Keeps exchange rates for a fixed list of currency codes, seeded from the values storage,
 * overlaid with rates saved in settings, and refreshed from a remote currency service when the
 * last save is from an earlier calendar day. The constructor fills the code-to-name map first,
 * since loading saved rates walks that map. UpdateCurrenciesRates only sends the request;
 * OnCurrencyUpdated merges the answer, persists every rate with a fresh timestamp, and asks the
 * budget controller to rebuild the budget.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evderen.Services.CommonLogic.Currencies;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using Proto;
using Services.CommonLogic.Common;
using static Evderen.Services.CommonLogic.Currencies.CurrencyCodes;

namespace EvdeRen.Logic
{
    public class MobileCurrencyRateService : CurrencyRateService, IMobileCurrencyRateService
    {
        /// <summary>
        /// Settings key holding the ticks of the last rate save; UpdateCurrenciesRates compares its
        /// date with today.
        /// </summary>
        private const string LastUpdateTimestampKey = "CurrencyLastUpdateTimestampKey";

        private readonly CurrencyServiceClient     currencyServerClient;
        private readonly IDateTimeService          dateTimeService;
        private readonly ILogger                   logger;
        private readonly ISettingsService          settingsService;
        private readonly ISettingsStorage          settingsStorage;

        /// <summary>
        /// Code to localized display name, built by ReinitCurrencies; its keys also limit which
        /// saved rates are loaded.
        /// </summary>
        private IReadOnlyDictionary<string, string> names;

        public Dictionary<string, decimal> CurrencyRates { get; set; }

        public IReadOnlyDictionary<string, string> Names
        {
            get { return names; }
        }

        public MobileCurrencyRateService(ICurrencyValuesStorage currencyValuesStorage, 
                                         IDateTimeService       dateTimeService,
                                         ISettingsService       settingsService,
                                         ISettingsStorage       settingsStorage,
                                         ILogger                logger)
            : base(currencyValuesStorage)
        {
            this.settingsStorage = settingsStorage;
            // Runs before LoadCurrencyRates below, which iterates names and would otherwise find
            // it null.
            this.ReinitCurrencies();
            this.settingsService = settingsService;
            this.logger = logger;
            this.dateTimeService = dateTimeService;
            this.currencyServerClient = new CurrencyServiceClient();

            // Storage rates form the base; LoadCurrencyRates then overwrites any listed code for
            // which settings hold a rate.
            CurrencyRates = currencyValuesStorage.SelectRates();

            LoadCurrencyRates();

            // The completion handler is attached once the client exists; nothing is requested
            // until UpdateCurrenciesRates is called.
            this.currencyServerClient.GetCompleted += OnCurrencyUpdated;
        }


        public override Dictionary<string, decimal> GetRates()
        {
            // Returns the live dictionary itself, so later merges from the server show up in it.
            return CurrencyRates;
        }

        public void UpdateCurrenciesRates()
        {
            var tm = settingsStorage.GetLong(LastUpdateTimestampKey);
            DateTime lastTime = new DateTime(tm);
            // Calendar dates are compared, not elapsed time: a save at 23:50 yesterday allows a
            // request at 00:10 today, while a save at 00:10 today blocks requests until midnight.
            if ((this.dateTimeService.Now.Date - lastTime.Date).Days >= 1)
            {
                var request = CurrencyRequest.CreateBuilder();
                request.SetTimeStamp(this.dateTimeService.Ticks);

                // The result arrives in OnCurrencyUpdated, and the timestamp moves only once rates
                // are saved, so a rejected or failed response leaves the next call free to request
                // again.
                this.currencyServerClient.GetAsync(request.BuildPartial());
            }
        }

        private void OnCurrencyUpdated(object sender, GetCompletedEventArgs e)
        {
            if (ResponseValidator.IsValid(e))
            {
                try
                {
                    // ToDictionary throws on a repeated CurrencyId; that lands in the catch below
                    // before any rate is changed.
                    var newRates = e.Response.CurrenciesList.ToDictionary(c => c.CurrencyId, c => (decimal)c.Value);
                    foreach (var newRate in newRates)
                    {
                        // Zero or negative rates are skipped, keeping the previous value; codes
                        // missing from the dictionary are added.
                        if (newRate.Value > 0)
                        {
                            CurrencyRates[newRate.Key] = newRate.Value;
                        }
                    }

                    // Saving also stamps the update time; the budget is then rebuilt through the
                    // container with the merged rates.
                    SaveCurrencyRates();
                    IoCContainer.Container.Resolve<IBudgetController>().UpdateBudget();
                }
                catch(Exception ex)
                {
                    // Failures are logged together with the response and not rethrown; rates
                    // already merged in memory stay.
                    this.logger.Report(ex, $"CurrencyService::OnCurrencyUpdated + \r\n + {e.Response}");
                }
            }
        }

        private void LoadCurrencyRates()
        {
            foreach (var curr in names)
            {
                decimal value;
                // Only codes in names are checked, so a saved rate for an unlisted code is
                // ignored.
                if (settingsService.TryGetCurrency(curr.Key, out value))
                {
                    this.CurrencyRates[curr.Key] = value;
                }

            }
        }

        private void SaveCurrencyRates()
        {
            foreach (var kvp in CurrencyRates)
            {
                settingsService.SaveCurrency(kvp.Key, kvp.Value);
            }

            // Written after all rates, so an exception while saving a rate leaves the old
            // timestamp.
            this.settingsStorage.SetLong(LastUpdateTimestampKey, this.dateTimeService.Ticks);
        }

        /// <summary>
        /// Reads display names from Text.Current at call time, so calling it again rebuilds the map
        /// with whatever texts Text.Current then holds; one key comes from ResolveByrOrByn instead
        /// of a fixed code.
        /// </summary>
        public void ReinitCurrencies()
        {
            // Коды согласно ISO 4217: http://www.currency-iso.org/en/home/tables/table-a1.html

            names = new Dictionary<string, string>()
                {
                    {"RUB", Text.Current.RUB}, {"USD", Text.Current.USD}, {"EUR", Text.Current.EUR},
                    {"AED", Text.Current.AED}, {"ALL", Text.Current.ALL}, {"AOA", Text.Current.AOA}, {"AMD", Text.Current.AMD}, {"ARS", Text.Current.ARS}, {"AUD", Text.Current.AUD}, {"AWG", Text.Current.AWG}, {"AZN", Text.Current.AZN},
                    {"BTC", Text.Current.BTC}, {"BAM", Text.Current.BAM}, {"BDT", Text.Current.BDT}, {"BGN", Text.Current.BGN}, {"BHD", Text.Current.BHD}, {"BMD", Text.Current.BMD}, {"BOB", Text.Current.BOB}, {"BRL", Text.Current.BRL}, {ResolveByrOrByn(), Text.Current.BYR},
                    {"CAD", Text.Current.CAD}, {"CHF", Text.Current.CHF}, {"CLP", Text.Current.CLP}, {"CNY", Text.Current.CNY}, {"COP", Text.Current.COP}, {"CRC", Text.Current.CRC}, {"CZK", Text.Current.CZK}, {"CVE", Text.Current.CVE},
                    {"DZD", Text.Current.DZD}, {"DOP", Text.Current.DOP}, {"DKK", Text.Current.DKK},
                    {"EGP", Text.Current.EGP}, 
                    {"GBP", Text.Current.GBP}, {"GHS", Text.Current.GHS}, {"GEL", Text.Current.GEL}, {"GTQ", Text.Current.GTQ},
                    {"HKD", Text.Current.HKD}, {"HRK", Text.Current.HRK}, {"HUF", Text.Current.HUF}, {"HNL", Text.Current.HNL},
                    {"IDR", Text.Current.IDR}, {"ILS", Text.Current.ILS}, {"INR", Text.Current.INR}, {"ISK", Text.Current.ISK}, {"IQD", Text.Current.IQD}, {"IRR", Text.Current.IRR},
                    {"JMD", Text.Current.JMD}, {"JOD", Text.Current.JOD}, {"JPY", Text.Current.JPY},
                    {"KRW", Text.Current.KRW}, {"KES", Text.Current.KES}, {"KHR", Text.Current.KHR}, {"KWD", Text.Current.KWD}, {"KGS", Text.Current.KGS}, {"KZT", Text.Current.KZT},
                    {"LTL", Text.Current.LTL}, {"LKR", Text.Current.LKR}, {"LVL", Text.Current.LVL}, {"LBP", Text.Current.LBP}, {"LAK", Text.Current.LAK}, {"LYD", Text.Current.LYD},
                    {"MDL", Text.Current.MDL}, {"MXN", Text.Current.MXN}, {"MYR", Text.Current.MYR}, {"MOP", Text.Current.MOP}, {"MAD", Text.Current.MAD}, {"MNT", Text.Current.MNT}, {"MMK", Text.Current.MMK}, {"MKD", Text.Current.MKD}, {"MVR", Text.Current.MVR},
                    {"NOK", Text.Current.NOK}, {"NIO", Text.Current.NIO}, {"NGN", Text.Current.NGN}, {"NPR", Text.Current.NPR}, {"NZD", Text.Current.NZD},
                    {"OMR", Text.Current.OMR},
                    {"PEN", Text.Current.PEN}, {"PHP", Text.Current.PHP}, {"PLN", Text.Current.PLN}, {"PYG", Text.Current.PYG}, {"PKR", Text.Current.PKR}, {"PRB", Text.Current.PRB},
                    {"RON", Text.Current.RON}, {"RSD", Text.Current.RSD},
                    {"SAR", Text.Current.SAR}, {"SEK", Text.Current.SEK}, {"SCR", Text.Current.SCR}, { "SGD", Text.Current.SGD},
                    {"THB", Text.Current.THB}, {"TRY", Text.Current.TRY}, { "TWD", Text.Current.TWD }, {"TND", Text.Current.TND}, {"TMT", Text.Current.TMT}, {"TJS", Text.Current.TJS}, {"TZS", Text.Current.TZS},
                    {"UAH", Text.Current.UAH},
                    {"VEF", Text.Current.VEF}, {"VND", Text.Current.VND}, {"UZS", Text.Current.UZS}, {"UYU", Text.Current.UYU}, {"UGX", Text.Current.UGX},
                    {"QAR", Text.Current.QAR},
                    {"XCD", Text.Current.XCD},
                    {"ZAR", Text.Current.ZAR}
                };
        }
    }
}
