/*
 * Lays out a week in the current culture's order and turns a DayOfWeek into its localized short
 * name from Text.Current.
 */
using System;
using System.Globalization;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public static class DayOfWeekHelper
    {
        /// <summary>
        /// Returns a new seven-day array that starts on Sunday when the current culture's first day
        /// is Sunday. Every other first day gets a Monday start, so a culture that starts on
        /// Saturday still gets Monday first.
        /// </summary>
        public static DayOfWeek[] GetDaysInWeek()
        {
            if (CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek == DayOfWeek.Sunday)
                return new[] { DayOfWeek.Sunday, DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday };

            return new[] { DayOfWeek.Monday, DayOfWeek.Tuesday, DayOfWeek.Wednesday, DayOfWeek.Thursday, DayOfWeek.Friday, DayOfWeek.Saturday, DayOfWeek.Sunday };
        }

        public static string ToShortString(this DayOfWeek day)
        {
            switch (day)
            {
                case DayOfWeek.Monday:
                    return Text.Current.MondayShort;

                case DayOfWeek.Tuesday:
                    return Text.Current.TuesdayShort;

                case DayOfWeek.Wednesday:
                    return Text.Current.WednesdayShort;

                case DayOfWeek.Thursday:
                    return Text.Current.ThursdayShort;

                case DayOfWeek.Friday:
                    return Text.Current.FridayShort;

                case DayOfWeek.Saturday:
                    return Text.Current.SaturdayShort;

                case DayOfWeek.Sunday:
                    return Text.Current.SundayShort;
            }

            // Reached only for values outside the seven named days, such as (DayOfWeek)7, which
            // get an empty string.
            return "";
        }
    }
}
