/*
 * Counts the months between two dates, one fewer when the start's day of month exceeds the end's.
 */
using System;

namespace Evderen.Services.CommonLogic.Common
{
    public class DateSpanCalculator : IDateSpanCalculator
    {
        public int TotalMonth(DateTime start, DateTime end)
        {
            return Math.Abs((start.Year - end.Year) * 12 + (start.Month - end.Month)) + ((start.Day > end.Day) ? -1 : 0);
        }
    }
}
