/*
 * Provides cash-flow data: Loaded tells readiness and GetBalanceAsync returns a balance for a date
 * as a Task. Remove takes a starting date and Clear takes none. Account statistics are built from
 * a Filter.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using Logic.Statistics;
using System.Threading.Tasks;

namespace Logic.CashFlow
{
    public interface ICashFlowService
    {
        bool Loaded { get; }

        void Remove(DateTime fromDate);

        Task<decimal> GetBalanceAsync(DateTime date);

        /// <summary>
        /// Marked Obsolete with no message; callers still compile but get a build warning.
        /// </summary>
        [Obsolete]
        IList<OneValueStatistics> GetDailyBalanceStatistic();

        IEnumerable<Statistic> GetAccountsStatistic(Filter statisticFilter);
        void Clear();
    }
}
