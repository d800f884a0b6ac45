/*
 * Unit of a repeating schedule. The plural names are aliases with the same values as the singular
 * ones, so RepeatingPeriod.Days == RepeatingPeriod.Day.
 */
namespace EvdeRen.Data.Transactions.RepeatingTransactions
{
    public enum RepeatingPeriod
    {
        Day,
        Week,
        Month,
        Year,
        Days = Day,
        Weeks = Week,
        Months = Month,
        Years = Year
    }
}
