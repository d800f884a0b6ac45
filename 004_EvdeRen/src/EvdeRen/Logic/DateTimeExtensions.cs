/*
 * Date helpers used by the logic layer: week and quarter starts, culture-aware short dates, and
 * the localized title of a repeating period. Week starts follow DayOfWeekHelper's first day, and
 * the texts come from Text.Current.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Logic
{
    public static class DateTimeExtensions
    {
        public static DateTime StartOfWeek(this DateTime date)
        {
            var firstDay = DayOfWeekHelper.GetDaysInWeek()[0];
            // Adding 7 keeps the result non-negative, since the day difference ranges from -6 to
            // 6. With Monday first, a Sunday gives (7 + (0 - 1)) % 7 = 6, so the result is six
            // days back, with the time of day dropped.
            var diff = (7 + (date.DayOfWeek - firstDay)) % 7;
            return date.Date.AddDays(-diff);
        }

        public static DateTime StartOfQuarter(this DateTime date)
        {
            // Month 5 gives (4 / 3) * 3 + 1 = 4, so the result is the first of April. The time is
            // dropped and the Kind is Unspecified.
            return new DateTime(date.Year, (date.Month - 1) / 3 * 3 + 1, 1);
        }

        public static string ToShortDateStringCultured(this DateTime date)
        {
            return date.ToString("d", Text.CurrentCultureInfo);
        }

        public static string ToTitle(this RepeatingPeriod period)
        {
            // The plural aliases share these values, so they map to the same titles. Any other
            // value gives an empty string.
            switch (period)
            {
                case RepeatingPeriod.Day:
                    return Text.Current.Days;
                case RepeatingPeriod.Week:
                    return Text.Current.Weeks;
                case RepeatingPeriod.Month:
                    return Text.Current.Months;
                case RepeatingPeriod.Year:
                    return Text.Current.Years;
                default:
                    return string.Empty;
            }
        }
    }
}
