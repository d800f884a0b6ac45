/*
 * Builds localized labels for the language and period pickers. Each list method has an array twin
 * that holds the same labels in the same order, so an index chosen from the array matches the list
 * entry at that index. Labels are read from Text each time a method is called.
 */
using EvdeRen.Data;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public static class ValuesHelper
    {
        /// <summary>
        /// Nine code/name pairs, with "default" first and then en, ru, es, de, fr, it, pt and uk.
        /// </summary>
        public static List<KeyValuePair<string, string>> GetLanguages()
        {
            return new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("default", Text.GetLanguageName("default")),
                new KeyValuePair<string, string>("en", Text.GetLanguageName("en")),
                new KeyValuePair<string, string>("ru", Text.GetLanguageName("ru")),
                new KeyValuePair<string, string>("es", Text.GetLanguageName("es")),
                new KeyValuePair<string, string>("de", Text.GetLanguageName("de")),
                new KeyValuePair<string, string>("fr", Text.GetLanguageName("fr")),
                new KeyValuePair<string, string>("it", Text.GetLanguageName("it")),
                new KeyValuePair<string, string>("pt", Text.GetLanguageName("pt")),
                new KeyValuePair<string, string>("uk", Text.GetLanguageName("uk")),
            };
        }

        /// <summary>
        /// Must stay in the same order as GetLanguages, because position is the only link between a
        /// label here and its language code there.
        /// </summary>
        public static string[] GetLanguagesArray()
        {
            return new string[]
            {
                Text.GetLanguageName("default"),
                Text.GetLanguageName("en"),
                Text.GetLanguageName("ru"),
                Text.GetLanguageName("es"),
                Text.GetLanguageName("de"),
                Text.GetLanguageName("fr"),
                Text.GetLanguageName("it"),
                Text.GetLanguageName("pt"),
                Text.GetLanguageName("uk"),
            };
        }

        /// <summary>
        /// Six durations from Week to Year, in the same order as GetDurationsOfPeriodArray.
        /// </summary>
        public static List<KeyValuePair<DurationOfPeriod, string>> GetDurationsOfPeriod()
        {
            return new List<KeyValuePair<DurationOfPeriod, string>>()
            {
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.Week, Text.Current.PeriodTypeWeek),
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.TwoWeeks, Text.Current.PeriodTypeTwoWeeks),
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.FourWeeks, Text.Current.PeriodTypeFourWeeks),
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.Month, Text.Current.PeriodTypeMonth),
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.Quarter, Text.Current.PeriodTypeQuarter),
                new KeyValuePair<DurationOfPeriod, string>(DurationOfPeriod.Year, Text.Current.PeriodTypeYear),
            };
        }
        /// <summary>
        /// Element i is the label for GetDurationsOfPeriod()[i].Key; for example, index 4 is
        /// Quarter.
        /// </summary>
        public static string[] GetDurationsOfPeriodArray()
        {
            return new string[]
            {
                Text.Current.PeriodTypeWeek,
                Text.Current.PeriodTypeTwoWeeks,
                Text.Current.PeriodTypeFourWeeks,
                Text.Current.PeriodTypeMonth,
                Text.Current.PeriodTypeQuarter,
                Text.Current.PeriodTypeYear,
            };
        }

        /// <summary>
        /// Maps each of the six listed durations to its help text; for example, Quarter gives
        /// PeriodCatHelpQuarter.
        /// </summary>
        public static string GetDurationOfPeriodText(DurationOfPeriod duration)
        {
            string result = string.Empty;
            switch (duration)
            {
                case DurationOfPeriod.FourWeeks:
                    result = Text.Current.PeriodCatHelpFourWeeks;
                    break;
                case DurationOfPeriod.Month:
                    result = Text.Current.PeriodCatHelpMonth;
                    break;
                case DurationOfPeriod.Quarter:
                    result = Text.Current.PeriodCatHelpQuarter;
                    break;
                case DurationOfPeriod.TwoWeeks:
                    result = Text.Current.PeriodCatHelpTwoWeeks;
                    break;
                case DurationOfPeriod.Week:
                    result = Text.Current.PeriodCatHelpWeek;
                    break;
                case DurationOfPeriod.Year:
                    result = Text.Current.PeriodCatHelpYear;
                    break;
                // Any DurationOfPeriod value not listed above gets the custom-period text.
                default:
                    result = Text.Current.PeriodForStatisticsTypeCustom;
                    break;
            }
            return result;
        }
    }
}
