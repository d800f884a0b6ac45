using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace EvdeRen.Tests.Common
{
    // Plain ICategory/ITransaction holders for the 002 tests, which run without the data layer.
    class FakeCategory : ICategory
    {
        public string Uid { get; set; }
        public CategoryType CategoryType { get; set; }
        public decimal PeriodizedLimitAmount { get; set; }
        public decimal LimitAmount { get; set; }
        public decimal Amount { get; set; }
        public decimal CurrentAmount { get; set; }
        public DateTime CreatedDate { get; set; }
        public bool GoalClosed { get; set; }
        public bool ExceptFromBalance { get; set; }
        public bool Deleted { get; set; }
        public string CurrencyId { get; set; } = "USD";
        public string ParentUid { get; set; }
    }

    class FakeTransaction : ITransaction
    {
        public string DestinationUidVer2 { get; set; }
        public string Uid { get; set; }
        public string SourceUid { get; set; }
        public string DestinationUid { get; set; }
        public decimal SourceAmount { get; set; }
        public decimal DestinationAmount { get; set; }
        public bool Deleted { get; set; }
        public bool? IsComplete { get; set; }
    }

    class Rates : ICurrencyValuesStorage
    {
        public Dictionary<string, decimal> SelectRates() => new() { { "USD", 1m }, { "EUR", 0.5m }, { "RUB", 100m } };
    }

    class ThrowingLogger : ILogger
    {
        public void Error(string message, Exception exception) => throw new Exception(message, exception);
    }
}
