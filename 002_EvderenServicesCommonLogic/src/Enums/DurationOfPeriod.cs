/*
 * Period lengths used across budgeting. Months1, Months3 and Months12 share values with Month,
 * Quarter and Year.
 */
namespace Evderen.Services.CommonLogic.Enums
{
    public enum DurationOfPeriod
    {
        Week = 0,
        TwoWeeks = 1,
        FourWeeks = 2,
        Month = 3,
        Quarter = 4,
        Year = 5,
        Day = 6,
        Months1 = Month,
        Months3 = Quarter,
        Months12 = Year
    }
}
