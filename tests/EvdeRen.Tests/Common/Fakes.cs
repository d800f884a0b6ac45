/*
 * Fixed rates in units per USD (USD 1, EUR 0.5, RUB 100), and a logger that rethrows every logged
 * error, failing the test.
 */
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Interfaces;

namespace EvdeRen.Tests.Common
{
    class Rates : ICurrencyValuesStorage
    {
        public Dictionary<string, decimal> SelectRates() => new() { { "USD", 1m }, { "EUR", 0.5m }, { "RUB", 100m } };
    }

    class ThrowingLogger : ILogger
    {
        public void Error(string message, Exception exception) => throw new Exception(message, exception);
    }
}
