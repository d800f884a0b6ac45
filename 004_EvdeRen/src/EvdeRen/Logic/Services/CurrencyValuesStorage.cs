/*
 * Keeps a fixed in-memory table of currency codes mapped to decimal rates, with USD set to 1 as
 * the reference, and hands the whole table to callers through the storage interface; nothing
 * updates the values after construction.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Currencies;

namespace Evderen.Logic.Services
{
    public class CurrencyValuesStorage : ICurrencyValuesStorage
    {        
        /// <summary>
        /// The collection initializer calls Add for each entry, so a repeated code would throw on
        /// construction. The default comparer makes lookups case-sensitive, so "usd" misses. Whole
        /// numbers such as 204 convert implicitly from int to decimal.
        /// </summary>
        private readonly Dictionary<string, decimal> currencyRates = new Dictionary<string, decimal>
        {
{"USD", 1M}, {"EUR", 0.7375M}, {"GBP", 0.595M}, {"JPY", 102.355M}, {"AUD", 1.0688M}, {"BRL", 2.2307M}, {"CAD", 1.091M}, {"CHF", 0.8992M}, {"CNY", 6.2256M}, {"DKK", 5.5026M}, {"HKD", 7.7515M}, {"KRW", 1017.565M}, {"NOK", 5.9633M}, {"RUB", 55.359M}, {"SGD", 1.2512M}, {"SEK", 6.6842M}, {"UAH", 11.8308M}, {"ILS", 3.4617M}, {"INR", 59.235M}, {"IDR", 11808.00M}, {"MXN", 13.0165M}, {"NZD", 1.175M}, {"PLN", 3.0292M}, {"TWD", 29.995M}, {"CZK", 20.2405M}, {"ZAR", 10.7184M}, {"ARS", 8.1285M}, {"BYR", 10130.00M}, {"BYN", 1.013M}, {"MDL", 13.87M}, {"EGP", 7.1489M}, {"TRY", 2.089M}, {"RON", 3.2362M}, {"KZT", 183.51M}, {"THB", 32.52M}, {"SAR", 3.7504M}, {"GEL", 1.757M}, {"LVL", 0.5181M}, {"AED", 3.673M}, {"AZN", 0.7842M}, {"BGN", 1.4392M}, {"GTQ", 7.8395M}, {"HUF", 224.28M}, {"PEN", 2.79M}, {"BMD", 1.00M}, {"HRK", 5.5893M}, {"JMD", 111.25M}, {"LTL", 2.5465M}, {"MYR", 3.203M}, {"PHP", 43.74M}, {"COP", 1885.00M}, {"CLP", 549.90M}, {"CRC", 554.25M}, {"BHD", 0.377M}, {"KWD", 0.2821M}, {"PYG", 4414.6802M}, {"NPR", 95.22M}, {"VEF", 6.2925M}, {"VND", 21195.00M}, {"BDT", 77.67M}, {"AMD", 407.89M}, {"KGS", 52.1198M}, {"TMT", 2.85M}, {"TJS", 4.9267M}, {"TZS", 2171.7500M}, {"UZS", 2296.4299M}, {"UYU", 24.0M}, {"LYD", 1.627M}, {"NIO", 26.5414M}, {"RSD", 122.316M}, {"XCD", 2.7M}, {"DOP", 44.1649M}, {"MOP", 7.98M}, {"PKR", 158.73M}, {"LBP", 1501.5M}, {"NGN", 204}, {"QAR", 3.64M}, {"BOB", 6.91M}, {"JOD", 0.71M}, {"PRB", 11.1M}, {"ALL", 132.1M}, {"IRR", 28.5M}, {"HNL", 21.93M}, {"KES", 98.51M}, {"MVR", 15.39M}, {"DZD", 101.232M}, {"LAK", 8182.68M}, {"GHS", 3.76M}, {"MAD", 9.8M}, {"MMK", 1279.45M}, {"UGX", 3350}, {"AOA", 158.77M}, {"SCR", 1M}, {"AWG", 1.79M}, {"MKD", 54.9783M}, {"TND", 2.2M},
        };
        
        public Dictionary<string, decimal> SelectRates()
        {
            // Returns the live field, not a copy, so a caller that adds or changes an entry alters
            // the rates every later caller of this instance sees.
            return currencyRates;
        }
    }
}
