/*
 * Plain data holders for statistics results: single values per period, per-category amounts for a
 * period or a day, day totals with nested entries, and history items. None of them computes
 * anything; only IsEmpty and HasSubstatistics are derived from other members.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data.Common;

namespace EvdeRen.Data
{
    public interface IDateStatistics
    {
        DateTime PeriodStartDate { get; set; }
        bool IsEmpty { get; }
    }

    public class OneValueStatistics : IDateStatistics
    {
        public DateTime PeriodStartDate { get; set; }
        public decimal Value { get; set; }
        /// <summary>
        /// True only when Value is exactly zero, so negative values count as non-empty.
        /// </summary>
        public bool IsEmpty => Value == decimal.Zero;
    }

    /// <summary>
    /// Declares no members.
    /// </summary>
    public class TwoValueStatistics
    {
    }

    public class CategoryPeriodStatistics
    {
        public string Uid { get; set; }
        public string Name { get; set; }
        public decimal Amount { get; set; }
        public string AmountDescription { get; set; }
        public decimal Percent { get; set; }
        public decimal PercentForPie { get; set; }
        public Color Color { get; set; }
        public int ColorIndex { get; set; }
        /// <summary>
        /// SubStatistics starts as an empty list, but the setter can make it null, which is why
        /// HasSubstatistics checks for null as well.
        /// </summary>
        public List<CategoryPeriodStatistics> SubStatistics { get; set; } = new List<CategoryPeriodStatistics>();
        public bool HasSubstatistics => SubStatistics != null && SubStatistics.Count > 0;
    }

    public class CategoryDailyStatistics
    {
        public string CategoryUid { get; set; }
        public string CategoryName { get; set; }
        public decimal Amount { get; set; }
        public string FormattedAmount { get; set; }
        public decimal Percent { get; set; }
        public Color Color { get; set; }
    }

    public class DayStatistics
    {
        public decimal IncomeAmount { get; set; }
        public decimal ExpenseAmount { get; set; }
        /// <summary>
        /// TotalAmount is set on its own and is not computed from IncomeAmount and ExpenseAmount
        /// here.
        /// </summary>
        public decimal TotalAmount { get; set; }
        public List<DayStatisticsEntry> Stats { get; set; } = new List<DayStatisticsEntry>();
    }

    public class DayStatisticsEntry
    {
        public string CategoryUid { get; set; }
        public string CategoryName { get; set; }
        public decimal Amount { get; set; }
        /// <summary>
        /// Entries nest recursively through Subcategories, which starts empty.
        /// </summary>
        public IList<DayStatisticsEntry> Subcategories { get; set; } = new List<DayStatisticsEntry>();
    }

    public class HistoryStatisticItem
    {
        /// <summary>
        /// Uid and Name are set only here and cannot change afterwards.
        /// </summary>
        public HistoryStatisticItem(string uid, string name)
        {
            Uid = uid;
            Name = name;
        }

        public string Uid { get; }
        public string Name { get; }
    }

    // Amount of one category (or of one of its tags, TagUid) in a period.
    public class InternalSubcategoryPeriodStatistics
    {
        public string CategoryUid { get; set; }
        public string TagUid { get; set; }
        public decimal Amount { get; set; }
    }

    // Amount moved on one category in a day: positive for income, negative for expense.
    public class DailyCategoryAmount
    {
        public string CategoryUid { get; set; }
        public decimal Amount { get; set; }
    }
}
