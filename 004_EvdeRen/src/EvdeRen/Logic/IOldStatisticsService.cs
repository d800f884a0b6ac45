/*
 * Declares statistics queries for pie, linear chart and history widgets. Several queries come as a
 * synchronous method plus a Task-returning twin, and pie queries take a nullable DateInterval.
 * Forecast queries pair a basis with a length, both drawn from the ForecastLength enum.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evderen.Services.CommonLogic.Common;
using Data.Statistics;
using EvdeRen.Logic.ColumnStats;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Manager that consolidates responsibility for creation of and manipulation on
    /// statistic and report instances and other analytics related things.
    /// </summary>
    [Obsolete]
    public interface IOldStatisticsService
    {
        /// <summary>
        /// Returns nothing, so its result is not handed back to the caller.
        /// </summary>
        void CreateDailyReport();

        #region StatisticsWidget

        IEnumerable<DateInterval> GetAvailableIntervalsForExpenses();

        IEnumerable<DateInterval> GetAvailableIntervalsForIncome();

        /// <summary>
        /// Synchronous form; the async twin below returns the same list type wrapped in a Task.
        /// </summary>
        IList<CategoryPeriodStatistics> GetPieStatistic(DateInterval? dateInterval, StatisticType type);

        /// <summary>
        /// Task-returning form of the pie query, with the same nullable interval and StatisticType.
        /// </summary>
        Task<IList<CategoryPeriodStatistics>> GetPieStatisticAsync(DateInterval? dateInterval, StatisticType type);

        IEnumerable<Category> GetEnabledAccountsForPieStatisticFilter();

        #endregion

        #region Cascad Linear Chart Widget Methods

        ExpensesStatistics GetCategoryStatistics(string categoryUid, StatisticType type);

        /// <summary>
        /// The only query here that accepts a CancellationToken.
        /// </summary>
        Task<ExpensesStatistics> GetCategoryStatisticsAsync(string incomeUid, StatisticType type, System.Threading.CancellationToken token);

        /// <summary>
        /// Async twin of GetSpendingsAmount below; the interval is required, not nullable.
        /// </summary>
        Task<Decimal> GetSpendingsAmountAsync(DateInterval interval, StatisticType type);

        Decimal GetSpendingsAmount(DateInterval interval, StatisticType type);

        ExpensesStatistics GetAllIncomesStatistics();

        ExpensesStatistics GetAllExpensesStatistics();

        /// <summary>
        /// Supplies the values usable as forecastBasis in the two forecast queries below.
        /// </summary>
        List<ForecastLength> GetAvailableForecastBasis();

        /// <summary>
        /// Supplies the values usable as forecastLength, such as Month6 or Month12.
        /// </summary>
        List<ForecastLength> GetAvailableForecastLengths();

        /// <summary>
        /// Takes two ForecastLength values, for example Month12 as the basis and Month6 as the
        /// length.
        /// </summary>
        ExpensesStatistics GetNetIncomeStatistics(ForecastLength forecastBasis, ForecastLength forecastLength);

        ExpensesStatistics GetNetWorthStatistics(ForecastLength forecastBasis, ForecastLength forecastLength);

        #endregion

        #region History Statistic Methods

        IList<HistoryStatisticItem> CategoriesToDisplayInHistoryStatistic(StatisticType type);

        /// <summary>
        /// Uses the same category uid set as the next method; this one yields dates over a period,
        /// that one values for a single date.
        /// </summary>
        IEnumerable<DateTime> GetDatesForDailyStatistcs(IEnumerable<String> categoryUids, DateInterval period);

        IEnumerable<CategoryDailyStatistics> GetDailyStatisticsValues(IEnumerable<String> categoryUids, DateTime date);

        /// <summary>
        /// Produces display text for a date interval.
        /// </summary>
        String GetPeriodNameForPieStatistics(DateInterval interval);

        DayStatistics GetDayStatistics(DateTime date);

        IList<DateTime> GetAvailableDatesForDailyBills();

        #endregion
    }
}
