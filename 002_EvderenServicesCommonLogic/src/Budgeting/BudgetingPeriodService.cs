/*
 * Maps dates to numbered budgeting periods that repeat from a fixed start date, and maps numbers
 * back to date ranges. GetPeriodNumber turns a date into a period index that is zero at the start
 * and negative before it. The private GetPeriodStartDate turns an index back into that period's
 * start by adding whole days or months to the original start. The interval, day-count and
 * current-period methods are built from these two. Month, quarter and year periods count months
 * through the injected date span calculator, while the shorter ones use day arithmetic.
 */
using System;

using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;

namespace Evderen.Services.CommonLogic.Budgeting
{
    public class BudgetingPeriodService : IBudgetingPeriodService
    {
        private readonly IDateSpanCalculator dateSpanCalculator;
        
        /// <summary>
        /// Both directions of the mapping share these constants, so a period number and its start
        /// date stay consistent.
        /// </summary>
        private const int daysInAWeek = 7;
        private const int daysInTwoWeeks = 14;
        private const int daysInFourWeeks = 28;
        private const int monthsInAQuarter = 3;
        private const int monthsInAYear = 12;

        public BudgetingPeriodService(IDateSpanCalculator dateSpanCalculator)
        {
            this.dateSpanCalculator = dateSpanCalculator;
        }

        /// <summary>
        /// Time of day is dropped from date but not from periodStartsAt, and TimeSpan.Days
        /// truncates toward zero, so a partial day counts as none. E.g. start Jan 1 and date Jan 15
        /// give 14 days: Day 14, Week 2, TwoWeeks 1, FourWeeks 0.
        /// </summary>
        public int GetPeriodNumber(DateTime periodStartsAt, DateTime date, DurationOfPeriod durationOfPeriod)
        {
            date = date.Date;
            var timeSpanDays = (date - periodStartsAt).Days;

            int periodNumber;
            switch (durationOfPeriod)
            {
                case DurationOfPeriod.Day:
                    periodNumber = (int) timeSpanDays;
                    break;
                case DurationOfPeriod.Week:
                    // Flooring a double, rather than using integer division, sends dates before
                    // the start to negative periods. -1 day gives floor(-1/7) = -1, where integer
                    // division would give 0.
                    periodNumber = (int) Math.Floor(((double) timeSpanDays / daysInAWeek));
                    break;
                case DurationOfPeriod.TwoWeeks:
                    periodNumber = (int) Math.Floor(((double) timeSpanDays / daysInTwoWeeks));
                    break;
                case DurationOfPeriod.FourWeeks:
                    periodNumber = (int) Math.Floor(((double) timeSpanDays / daysInFourWeeks));
                    break;
                case DurationOfPeriod.Month:
                    periodNumber = dateSpanCalculator.TotalMonth(periodStartsAt, date);
                    break;
                case DurationOfPeriod.Quarter:
                    // Quarter and Year reuse the month count: 7 months gives quarter 2, and 25
                    // months gives year 2.
                    var totalMonth = dateSpanCalculator.TotalMonth(periodStartsAt, date);
                    periodNumber = (int) Math.Floor((double)totalMonth / monthsInAQuarter);
                    break;
                case DurationOfPeriod.Year:
                    var totalMonth1 = dateSpanCalculator.TotalMonth(periodStartsAt, date);
                    periodNumber = (int) Math.Floor((double)totalMonth1 / monthsInAYear);
                    break;
                default:
                    // Any other enum value, including an undefined cast, throws ArgumentException.
                    throw new ArgumentException();
            }

            return periodNumber;
        }

        /// <summary>
        /// Period n spans from the start of period n to the start of period n+1, and both bounds
        /// are passed to DateInterval.Create as included.
        /// </summary>
        public DateInterval CreateBudgetingDateInterval(
            int periodNumber,
            DurationOfPeriod durationOfPeriod,
            DateTime periodStartsAt)
        {
            var periodStartDate = this.GetPeriodStartDate(
                periodStartsAt.Ticks, 
                periodNumber,
                durationOfPeriod);
            var nextPeriodStartDate = this.GetPeriodStartDate(
                periodStartsAt.Ticks, 
                periodNumber + 1,
                durationOfPeriod);

            return DateInterval.Create(periodStartDate, true, nextPeriodStartDate, true);
        }

        public DateInterval CreateBudgetingDateInterval(
            DateTime date,
            DurationOfPeriod durationOfPeriod,
            DateTime periodStartsAt)
        {
            var periodNumber = GetPeriodNumber(periodStartsAt, date, durationOfPeriod);
            var dateInterval = CreateBudgetingDateInterval(periodNumber, durationOfPeriod, periodStartsAt);

            // Only this date-based overload makes this adjustment; the number-based overload
            // returns its interval unchanged.
            if (dateInterval.EndDateExclude.Date == DateTime.MaxValue.Date)
            {
                dateInterval.SetEndDateIncluded(DateTime.Now);
            }
            
            return dateInterval;
        }

        /// <summary>
        /// Counted as the gap between consecutive period starts, so Month and longer periods vary
        /// with the calendar. Monthly period 1 from Jan 1 runs Feb 1 to Mar 1, which is 28 or 29
        /// days.
        /// </summary>
        public int GetNumberOfDaysInPeriod(int periodNumber, DurationOfPeriod durationOfPeriod, DateTime periodStartsAt)
        {
            return (this.GetPeriodStartDate(periodStartsAt.Ticks,
                periodNumber + 1,
                durationOfPeriod) - this.GetPeriodStartDate(periodStartsAt.Ticks,
                periodNumber,
                durationOfPeriod)).Days;
        }
        
        /// <summary>
        /// The +1 makes the period's first day count as day 1. Weekly from Jan 1 with fromDate Jan
        /// 10: period 1 starts Jan 8, two days earlier, so the result is 3.
        /// </summary>
        public int GetNumberOfDaysFromPeriodStart(DateTime fromDate, DurationOfPeriod durationOfPeriod, DateTime periodStartsAt)
        {
            return (fromDate - this.GetPeriodStartDate(periodStartsAt, fromDate, durationOfPeriod)).Days + 1;
        }

        public int GetCurrentPeriodNumber(DurationOfPeriod periodDuration, DateTime periodStart)
        {
            // Uses local DateTime.Now, so the current period depends on the machine's time zone.
            return this.GetPeriodNumber(periodStart, DateTime.Now.Date, periodDuration);
        }
        
        public DateInterval GetCurrentPeriod(DurationOfPeriod periodDuration, DateTime periodStart)
        {
            var periodNumber = GetCurrentPeriodNumber(periodDuration, periodStart);
            
            return CreateBudgetingDateInterval(periodNumber, periodDuration, periodStart);
        }

        private DateTime GetPeriodStartDate(DateTime periodStartsAt, DateTime date, DurationOfPeriod durationOfPeriod)
        {
            return GetPeriodStartDate(
                periodStartsAt.Ticks,
                GetPeriodNumber(periodStartsAt, date.Date, durationOfPeriod),
                durationOfPeriod);
        }

        /// <summary>
        /// Offsets are always taken from the original start, never from the previous period, so
        /// AddMonths clamping does not build up. Monthly from Jan 31, period 1 starts Feb 28 or 29,
        /// but period 2 starts Mar 31.
        /// </summary>
        private DateTime GetPeriodStartDate(long periodStartsAt1, int periodNumber, DurationOfPeriod durationOfPeriod)
        {
            var periodStartsAt = new DateTime(periodStartsAt1);
            switch (durationOfPeriod)
            {
                case DurationOfPeriod.Day:
                    return periodStartsAt.AddDays((double) periodNumber);
                case DurationOfPeriod.Week:
                    return periodStartsAt.AddDays((double) (daysInAWeek * periodNumber));
                case DurationOfPeriod.TwoWeeks:
                    return periodStartsAt.AddDays((double) (daysInTwoWeeks * periodNumber));
                case DurationOfPeriod.FourWeeks:
                    return periodStartsAt.AddDays((double) (daysInFourWeeks * periodNumber));
                case DurationOfPeriod.Month:
                    return periodStartsAt.AddMonths((int) periodNumber);
                case DurationOfPeriod.Quarter:
                    return periodStartsAt.AddMonths((int) (monthsInAQuarter * periodNumber));
                case DurationOfPeriod.Year:
                    return periodStartsAt.AddMonths((int) (monthsInAYear * periodNumber));
                default:
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// Builds monthly period n from the default start whatever duration is configured
        /// elsewhere; both bounds are passed as included.
        /// </summary>
        public DateInterval CreateDefaultMonthBudgetingDateInterval(int periodNumber, DateTime defaultPeriodStartDate)
        {
            return DateInterval.Create(
                    defaultPeriodStartDate.AddMonths(periodNumber),
                    true, 
                    defaultPeriodStartDate.AddMonths(periodNumber+1),
                    true);
        }

        public int GetNumberOfDaysInPeriod(DateTime date, DurationOfPeriod durationOfPeriod, DateTime periodStartsAt)
        {
            return GetNumberOfDaysInPeriod(GetPeriodNumber(periodStartsAt, date.Date, durationOfPeriod),
                durationOfPeriod, periodStartsAt);
        }

        public int GetDefaultMonthPeriodNumber(DateTime date, DateTime defaultPeriodStartDate)
        {
            return dateSpanCalculator.TotalMonth(defaultPeriodStartDate, date);
        }
        
        /// <summary>
        /// Moves the start forward by one month more than TotalMonth reports for date.
        /// </summary>
        public DateTime GetPeriodEndDateExcludeForecast(DateTime date, DateTime defaultPeriodStartsAt)
        {
            var totalMonth = dateSpanCalculator.TotalMonth(defaultPeriodStartsAt, date.Date);
            
            return defaultPeriodStartsAt.AddMonths(totalMonth+1);
        }
    }
}
