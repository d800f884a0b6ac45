/*
 * Turns dates into culture-aware display strings, using the app's culture from
 * Text.CurrentCultureInfo or else the thread's current culture. The year is shown only when it
 * differs from today's year.
 */
using System;

namespace EvdeRen.Data
{
    public static class DateTimeDisplayExtensions
    {
        public static string ToShortFullMonthDateStringCultured(this DateTime date)
        {
            var culture = Text.CurrentCultureInfo ?? System.Globalization.CultureInfo.CurrentCulture;
            var format = date.Year == DateTime.Today.Year ? "d MMMM" : "d MMMM yyyy";
            return date.ToString(format, culture);
        }

        public static string ToFeedHeaderDate(this DateTime date)
        {
            // The check uses date.Date, so any time on today's or yesterday's calendar day
            // matches. A date two days back falls through to the weekday format.
            if (date.Date == DateTime.Today)
            {
                return Text.Current.Today;
            }
            if (date.Date == DateTime.Today.AddDays(-1))
            {
                return Text.Current.Yesterday;
            }
            var culture = Text.CurrentCultureInfo ?? System.Globalization.CultureInfo.CurrentCulture;
            return date.ToString(date.Year == DateTime.Today.Year ? "dddd, d MMMM" : "dddd, d MMMM yyyy", culture);
        }
    }
}
