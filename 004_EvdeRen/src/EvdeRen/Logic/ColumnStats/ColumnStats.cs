/*
 * Holds per-period expense values and answers yearly average, minimum and maximum. It does this by
 * filtering on the year of each value's period start date, and it returns zero when that year has
 * no values. A second holder pairs two-value statistics with an optional average monthly savings
 * figure.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;

namespace EvdeRen.Logic.ColumnStats
{
    public class ExpensesStatistics
    {
        public IList<OneValueStatistics> Values = new List<OneValueStatistics>();
        /// <summary>
        /// A value counts toward a year only through PeriodStartDate. A period that starts in
        /// December of one year counts for that year, even if it ends in the next.
        /// </summary>
        public decimal GetAverage(int year)
        {
            var sourceValues = Values.Where(value => value.PeriodStartDate.Year == year);
            if (sourceValues.Any())
            {
                return sourceValues.Average(value => value.Value);
            }

            return decimal.Zero;
        }
        public decimal GetMin(int year)
        {
            var sourceValues = Values.Where(value => value.PeriodStartDate.Year == year);
            if (sourceValues.Any())
            {
                return sourceValues.Min(value => value.Value);
            }

            return decimal.Zero;
        }
        public decimal GetMax(int year)
        {
            var sourceValues = Values.Where(value => value.PeriodStartDate.Year == year);
            if (sourceValues.Any())
            {
                return sourceValues.Max(value => value.Value);
            }

            return decimal.Zero;
        }
    }
    
    public class GoalStatistics
    {
        public IList<TwoValueStatistics> Values;
        public decimal? AverageMonthlySavings;
    }
}
