using SQLite;

namespace Data.CashFlow
{
    // One point of the cash-flow chart: the balance (Value) on a day (Date, in ticks).
    public class CashFlowData
    {
        [PrimaryKey]
        public long Date { get; set; }
        public decimal Value { get; set; }
    }
}
