/*
 * Statistics contract implemented by OldStatisticsManager. It covers period amounts per category
 * or per tag, and single sums for a category, a tag or all flows in an interval, optionally
 * limited to some accounts. It also lists the accounts that appear in transactions and gives
 * per-day figures for chosen categories.
 */
using System;
using System.Collections.Generic;
using Data.Statistics;
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Data
{
    public interface IOldStatisticsManager
    {
        IList<InternalSubcategoryPeriodStatistics> GetPeriodStatistics(DateInterval dateIntervalValue, StatisticType type, IEnumerable<string> accountsToFilter);
        IEnumerable<string> GetAccountsUidsWithTransactions();
        OneValueStatistics GetExpenseStatistics(string categoryUid, DateInterval dateInterval);
        OneValueStatistics GetTagExpenseStatistics(string tagUid, DateInterval dateInterval);
        OneValueStatistics GetIncomeStatistics(string categoryUid, DateInterval dateInterval);
        OneValueStatistics GetTagIncomeStatistics(string tagUid, DateInterval dateInterval);
        OneValueStatistics GetAllExpensesStatistics(DateInterval interval, IEnumerable<string> accountsToFilter);
        OneValueStatistics GetAllIncomesStatistics(DateInterval interval, IEnumerable<string> accountsToFilter);
        IEnumerable<DateTime> GetDatesForDailyStatistcs(IEnumerable<string> categoryUids, DateInterval period);
        /// <summary>
        /// For one day, income per category comes back as a positive amount and spending as a
        /// negative one.
        /// </summary>
        IEnumerable<DailyCategoryAmount> GetDailyStatisticsAmount(IEnumerable<string> categoryUids, DateTime date);
    }
}
