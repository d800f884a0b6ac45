/*
 * Recurrence intervals; BiWeekly and Annualy share the values of TwoWeekly and Yearly.
 */
namespace EvdeRen.Data
{
    public enum RecurringType
    {
        Never,
        Daily,
        Weekly,
        TwoWeekly,
        OnceInFourWeeks,
        Monthly,
        Quarterly,
        ThreeMonthly,
        Yearly,
        BiWeekly = TwoWeekly,
        Annualy = Yearly
    }
}
