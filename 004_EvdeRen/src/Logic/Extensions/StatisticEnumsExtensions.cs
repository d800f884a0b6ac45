/*
 * Maps statistic enums to the chart types, additional statistics and localized titles a statistics
 * view can offer. The chart-type and title lookups are switch statements that throw a plain
 * Exception for any value they do not list. The additional-statistic lookup falls back to a
 * default set instead of throwing. Titles are read from Text.Current at each call, so they follow
 * whichever text set is current.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using Data.Statistics;

namespace Logic.Extensions{
    public static class StatisticEnumsExtensions{
        /// <summary>
        /// Only the two category types allow a sunburst chart, and the other listed types get a pie
        /// chart alone. Expense, Income, ExpenseTags and IncomeTags are not listed and throw.
        /// </summary>
        public static IEnumerable<ChartType> AvailableChartTypes(this StatisticType type){
            switch (type){
                case StatisticType.IncomeAndExpense:
                case StatisticType.NetWorth:
                case StatisticType.TagExpense:
                case StatisticType.TagIncome:
                case StatisticType.TagNeutral:
                    return new[] { ChartType.Pie };
                case StatisticType.CategoryExpense:
                case StatisticType.CategoryIncome:
                    return new[] { ChartType.Pie, ChartType.Sunburst };
                default:
                    throw new Exception("Wrong type");
            }
        }

        /// <summary>
        /// Only expense-side types offer Budget. Income-side types and TagNeutral get the same list
        /// without Budget, and NetWorth gets just None, Max and Min. Every list starts with None.
        /// </summary>
        public static IEnumerable<AdditionalStatisticType> AvailableAdditionalStatistic(this StatisticType type){
            switch (type){
                case StatisticType.Expense:
                case StatisticType.ExpenseTags:
                case StatisticType.CategoryExpense:
                case StatisticType.TagExpense:
                    return new[] { AdditionalStatisticType.None, AdditionalStatisticType.Total, AdditionalStatisticType.Average, AdditionalStatisticType.Max, AdditionalStatisticType.Min, AdditionalStatisticType.Percents, AdditionalStatisticType.Budget };
                case StatisticType.Income:
                case StatisticType.IncomeTags:
                case StatisticType.CategoryIncome:
                case StatisticType.TagIncome:
                case StatisticType.TagNeutral:
                    return new[] { AdditionalStatisticType.None, AdditionalStatisticType.Total, AdditionalStatisticType.Average, AdditionalStatisticType.Max, AdditionalStatisticType.Min, AdditionalStatisticType.Percents };
                case StatisticType.NetWorth:
                    return new[] { AdditionalStatisticType.None, AdditionalStatisticType.Max, AdditionalStatisticType.Min };
                // Unlisted types such as IncomeAndExpense get the general set without Percents or
                // Budget, so this method never throws.
                default:
                    return new[] { AdditionalStatisticType.None, AdditionalStatisticType.Total, AdditionalStatisticType.Average, AdditionalStatisticType.Max, AdditionalStatisticType.Min };
            }
        }

        /// <summary>
        /// Sum is the value mapped to the Total text. None, Total and any other unlisted value
        /// reach the default and throw.
        /// </summary>
        public static string ToTitle(this AdditionalStatisticType type){
            switch (type){
                case AdditionalStatisticType.Average:
                    return Text.Current.Average1;
                case AdditionalStatisticType.Max:
                    return Text.Current.Maximum;
                case AdditionalStatisticType.Min:
                    return Text.Current.Minimum;
                case AdditionalStatisticType.Percents:
                    return Text.Current.Percents;
                case AdditionalStatisticType.Budget:
                    return Text.Current.Budget;
                case AdditionalStatisticType.Sum:
                    return Text.Current.Total;
                default:
                    throw new Exception("Wrong type");
            }
        }

        /// <summary>
        /// Short group label: category types give the categories text, income and expense tag types
        /// give the tags text, and IncomeAndExpense, NetWorth and TagNeutral give an empty string.
        /// </summary>
        public static string ToTitle(this StatisticType type){
            switch (type){
                case StatisticType.IncomeAndExpense:
                case StatisticType.NetWorth:
                    return "";
                case StatisticType.CategoryExpense:
                case StatisticType.CategoryIncome:
                    return Text.Current.Categories;
                case StatisticType.TagIncome:
                case StatisticType.TagExpense:
                    return Text.Current.Tags;
                case StatisticType.TagNeutral:
                    return "";
                default:
                    throw new Exception("Wrong type");
            }
        }
    
        /// <summary>
        /// Longer heading chosen by direction: the category and tag variants of the same side share
        /// one text, and TagNeutral maps to the in-stock text.
        /// </summary>
        public static string ToDetailedTitle(this StatisticType type){
            switch (type){
                case StatisticType.IncomeAndExpense:
                    return Text.Current.IncomesAndExpenses;
                case StatisticType.NetWorth:
                    return Text.Current.NetWorth;
                case StatisticType.CategoryExpense:
                case StatisticType.TagExpense:
                    return Text.Current.ExpenseLbl;
                case StatisticType.TagIncome:
                case StatisticType.CategoryIncome:
                    return Text.Current.Incomes;
                case StatisticType.TagNeutral:
                    return Text.Current.InStock;
                default:
                    throw new Exception("Wrong type");
            }
        }
        
        /// <summary>
        /// Label for each fixed period; Custom maps to the your-period text, and any other value
        /// throws.
        /// </summary>
        public static string ToTitle(this StatisticPeriodType type){
            switch (type){
                case StatisticPeriodType.Day:
                    return Text.Current.Days;
                case StatisticPeriodType.Week:
                    return Text.Current.Weeks;
                case StatisticPeriodType.Month:
                    return Text.Current.Months;
                case StatisticPeriodType.Quarter:
                    return Text.Current.Quartals;
                case StatisticPeriodType.Year:
                    return Text.Current.Years;
                case StatisticPeriodType.Custom:
                    return Text.Current.YourPeriod;
                default:
                    throw new Exception("Wrong type");
            }
        }
    }
}
