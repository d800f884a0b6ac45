/*
 * Builds the statistics shown in reporting views: pie breakdowns by category or tag for one
 * interval, per-period value series, a running net-worth series, per-day summaries, and the choice
 * of which day the daily report shows. Data comes from the old statistics manager, repositories
 * and services that are resolved from the IoC container when an instance is built.
 * GetAllPeriodsInfo lists the budgeting periods from the clamped start date up to the period that
 * holds the latest transaction. LoadStatistics queries each of those periods and sorts the results
 * into full past periods and other periods. Pie results can be computed one at a time through a
 * static lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using static EvdeRen.Data.DbHelper;
using EvdeRen.Data.Tags;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.ColumnStats;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Tags;
using Data.Statistics;
using Logic.Statistics;

namespace EvdeRen.Logic
{
    [Obsolete]
    public partial class OldStatisticsService : IOldStatisticsService
    {
        /// <summary>
        /// Static, so one lock is shared by every instance; it serializes pie computations started
        /// through GetPieStatisticSafeThread and GetPieStatisticAsync.
        /// </summary>
        private static readonly object _lockObject = new object();
        private readonly ILogger logger;
        /// <summary>
        /// These dependencies are resolved in field initializers, which run before the constructor
        /// body; only the logger is passed in.
        /// </summary>
        private IOldStatisticsManager _statisticsManager = IoCContainer.Container.Resolve<IOldStatisticsManager>();
        private IBudgetingPeriodService _budgetingPeriodsService = IoCContainer.Container.Resolve<IBudgetingPeriodService>();
        private ITransactionRepository transactionRepository = IoCContainer.Container.Resolve<ITransactionRepository>();
        private ICategoryService _categoryService = IoCContainer.Container.Resolve<ICategoryService>();
        private ITagServiceNew _tagService = IoCContainer.Container.Resolve<ITagServiceNew>();
        private ISettingsService settingsService = IoCContainer.Container.Resolve<ISettingsService>();
        private ICurrencyService _currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
        private IColorGenerator _colorGenerator = IoCContainer.Container.Resolve<IColorGenerator>();
        /// <summary>
        /// Produces one statistics item for a single period; LoadStatistics calls it once for each
        /// period that GetAllPeriodsInfo returns.
        /// </summary>
        private delegate TStatistics GetStatisticsForPeriodDelegate<out TStatistics>(DateInterval dateInterval)
            where TStatistics : IDateStatistics;
        /// <summary>
        /// Maps a statistics item to a single decimal value.
        /// </summary>
        private delegate decimal GetValueDelegate<in TStatistics>(TStatistics statItem);

        public OldStatisticsService(ILogger logger)
        {
            this.logger = logger;
        }

        /// <summary>
        /// Stores the last operation day in DateForDayBill. If that day is today, the second entry
        /// of LastSevenOperationDays is used instead. The day is stored only when it is not earlier
        /// than the last time a report was shown and its income plus expense is nonzero.
        /// </summary>
        public void CreateDailyReport()
        {
            if (settingsService.DailyReportsEnabled)
            {
                DateTime dayReportDate = transactionRepository.LastOperationDay;
                // MinValue is treated as "no operation day recorded", so nothing is reported.
                if (dayReportDate == DateTime.MinValue)
                {
                    return;
                }
                if (dayReportDate == DateTime.Now.Date)
                {
                    var operationDays = transactionRepository.LastSevenOperationDays.ToList();
                    // When today is the only operation day there is no earlier day to report.
                    if (operationDays.Count > 1)
                    {
                        dayReportDate = operationDays[1];
                    }
                    else
                    {
                        return;
                    }
                }
                // LastTimeDayReportShown holds the full time of the last showing, while
                // dayReportDate is midnight of a day. A day equal to the date of the last showing
                // therefore compares as earlier and is not reported again. The day total is read
                // through the container-resolved service rather than this instance.
                if (dayReportDate >= settingsService.LastTimeDayReportShown && IoCContainer.Container.Resolve<IOldStatisticsService>().GetDayStatistics(dayReportDate).TotalAmount != decimal.Zero)
                {
                    // These two settings are the only output of this method.
                    settingsService.DateForDayBill = dayReportDate;
                    settingsService.LastTimeDayReportShown = DateTime.Now;
                }
            }
        }

        /// <summary>
        /// Null when no account filter is applied, otherwise the Uids of the selected accounts. The
        /// Select is lazy, so the current selection is read each time the sequence is enumerated.
        /// </summary>
        protected IEnumerable<string> AccountsToFilter
        {
            get
            {
                IEnumerable<string> accountsToFilter = null;
                if (IoCContainer.Container.Resolve<IAccountFilter>().IsAccountFilterApplied)
                {
                    accountsToFilter = IoCContainer.Container.Resolve<IAccountFilter>().SelectedAccounts.Select(c => c.Uid);
                }
                return accountsToFilter;
            }
        }

        /// <summary>
        /// With a custom period enabled, the result is that single period with both ends inclusive.
        /// Otherwise it is one interval per budgeting period of the configured duration, from
        /// GetAllPeriodsInfo(false).
        /// </summary>
        public IEnumerable<DateInterval> GetAvailableIntervalsForExpenses()
        {
            if (IoCContainer.Container.Resolve<ITimePeriodFilter>().IsCustomPeriodEnabled)
            {
                return new List<DateInterval>
                {
                    GetCustomPeriodInterval()
                };
            }
            return GetAllPeriodsInfo(false)
                .Select(pi => pi.DateInterval);
        }

        /// <summary>
        /// Gives the same intervals as the expense variant: the custom period alone, or every
        /// configured budgeting period.
        /// </summary>
        public IEnumerable<DateInterval> GetAvailableIntervalsForIncome()
        {
            if (IoCContainer.Container.Resolve<ITimePeriodFilter>().IsCustomPeriodEnabled)
            {
                return new List<DateInterval>
                {
                    GetCustomPeriodInterval()
                };
            }
            return GetAllPeriodsInfo(false)
                .Select(pi => pi.DateInterval);
        }

        /// <summary>
        /// Both bounds of the custom period are marked inclusive.
        /// </summary>
        private static DateInterval GetCustomPeriodInterval()
        {
            return DateInterval.Create(
                IoCContainer.Container.Resolve<ITimePeriodFilter>().CustomPeriodStartDateInclusive, true,
                IoCContainer.Container.Resolve<ITimePeriodFilter>().CustomPeriodEndDateInclusive, true);
        }

        /// <summary>
        /// Runs on the thread pool through the locked wrapper, so overlapping requests are computed
        /// one after another.
        /// </summary>
        public Task<IList<CategoryPeriodStatistics>> GetPieStatisticAsync(DateInterval? dateInterval, StatisticType type)
        {
            return Task.Run(() => GetPieStatisticSafeThread(dateInterval, type));
        }

        public IList<CategoryPeriodStatistics> GetPieStatisticSafeThread(DateInterval? dateInterval, StatisticType type)
        {
            lock (_lockObject)
            {
                return GetPieStatistic(dateInterval, type);
            }
        }

        /// <summary>
        /// A missing interval yields an empty list. The total of all expenses or incomes in the
        /// interval, with the account filter applied, becomes the denominator for each entry's
        /// Percent. The manager's per-category rows are turned into pie entries by
        /// PrepareFullPieStatistics.
        /// </summary>
        public IList<CategoryPeriodStatistics> GetPieStatistic(DateInterval? dateInterval, StatisticType type)
        {
            if (!dateInterval.HasValue)
            {
                return new List<CategoryPeriodStatistics>();
            }

            var totalAmount = GetSpendingsAmount(dateInterval.Value, type);
            var periodStatistics = _statisticsManager.GetPeriodStatistics(dateInterval.Value, type, AccountsToFilter);
            IList<CategoryPeriodStatistics> fullPieStatistics = PrepareFullPieStatistics(periodStatistics, type, totalAmount);
            return fullPieStatistics;
        }

        /// <summary>
        /// Returns the categories whose Uids the manager reports as having transactions. The
        /// category service is queried only when at least one such Uid exists; otherwise the result
        /// is an empty list.
        /// </summary>
        public IEnumerable<Category> GetEnabledAccountsForPieStatisticFilter()
        {
            IEnumerable<Category> result = new List<Category>();
            var uidsWithTransactions = _statisticsManager.GetAccountsUidsWithTransactions().ToList();
            if (uidsWithTransactions.Any())
            {
                // The cast makes the call bind to the overload that takes a sequence of Uids.
                result = _categoryService.Get((IEnumerable<string>)uidsWithTransactions);
            }

            return result;
        }        

        /// <summary>
        /// Cancellation is checked only after the whole computation finishes. A cancelled token
        /// makes the task end with TaskCanceledException, which awaiting rethrows.
        /// </summary>
        public Task<ExpensesStatistics> GetCategoryStatisticsAsync(string incomeUid, StatisticType type, CancellationToken token)
        {
            return Task.Run(() =>
                {
                    var stats = GetCategoryStatistics(incomeUid, type);
                    if (token.IsCancellationRequested)
                    {
                        throw new TaskCanceledException();
                    }

                    return stats;
                }
            );
        }

        /// <summary>
        /// Chooses the manager query that matches the statistic type, then loads it for every
        /// default-month period, keeping empty values. Full and other periods are flattened
        /// together by GetAll.
        /// </summary>
        public ExpensesStatistics GetCategoryStatistics(string categoryUid, StatisticType type)
        {
            GetStatisticsForPeriodDelegate<OneValueStatistics> periodStatisticsAction = null;
            switch (type)
            {
                case StatisticType.Expenses:
                    periodStatisticsAction = dateInterval => _statisticsManager.GetExpenseStatistics(categoryUid,
                                                                                                    dateInterval);
                    break;
                case StatisticType.ExpensesByTag:
                    periodStatisticsAction = dateInterval => _statisticsManager.GetTagExpenseStatistics(categoryUid,
                                                                                                        dateInterval);
                    break;
                case StatisticType.Income:
                    periodStatisticsAction = dateInterval => _statisticsManager.GetIncomeStatistics(categoryUid,
                                                                                                    dateInterval);
                    break;
                case StatisticType.IncomeByTag:
                    periodStatisticsAction = dateInterval => _statisticsManager.GetTagIncomeStatistics(categoryUid,
                                                                                                       dateInterval);
                    break;
            }
            var fullStats = LoadStatistics(periodStatisticsAction, true, true);
            var expensesStatistics = new ExpensesStatistics {Values = fullStats.GetAll().ToList()};
            return expensesStatistics;
        }

        /// <summary>
        /// Passes null for the account list, so unlike GetSpendingsAmount this series does not take
        /// the account filter into account.
        /// </summary>
        public ExpensesStatistics GetAllExpensesStatistics()
        {
            var fullStats = LoadStatistics(
                di => _statisticsManager.GetAllExpensesStatistics(di, null), true, true);

            var expensesStatistics = new ExpensesStatistics {Values = fullStats.GetAll().ToList()};
            return expensesStatistics;
        }

        public Task<decimal> GetSpendingsAmountAsync(DateInterval interval, StatisticType type)
        {
            return Task.Run(() => GetSpendingsAmount(interval, type));
        }
        /// <summary>
        /// Tag-based types use the same totals as their category counterparts, so the pie
        /// percentages for tags and categories share one denominator. Any other type gives zero.
        /// </summary>
        public decimal GetSpendingsAmount(DateInterval interval, StatisticType type)
        {
            decimal totalAmount;
            switch (type)
            {
                case StatisticType.Expenses:
                case StatisticType.ExpensesByTag:
                    totalAmount = _statisticsManager.GetAllExpensesStatistics(interval, AccountsToFilter).Value;
                    break;
                case StatisticType.Income:
                case StatisticType.IncomeByTag:
                    totalAmount = _statisticsManager.GetAllIncomesStatistics(interval, AccountsToFilter).Value;
                    break;
                default:
                    totalAmount = decimal.Zero;
                    break;
            }

            return totalAmount;
        }

        /// <summary>
        /// All forecast lengths, in ascending order.
        /// </summary>
        public List<ForecastLength> GetAvailableForecastLengths()
        {
            List<ForecastLength> forecastLengths = new List<ForecastLength>();
            forecastLengths.Add(ForecastLength.Month1);
            forecastLengths.Add(ForecastLength.Month3);
            forecastLengths.Add(ForecastLength.Month6);
            forecastLengths.Add(ForecastLength.Month12);
            forecastLengths.Add(ForecastLength.Month18);
            forecastLengths.Add(ForecastLength.Month24);
            forecastLengths.Add(ForecastLength.Month36);
            return forecastLengths;
        }

        /// <summary>
        /// Offers only the forecast bases that fit within the number of full past default-month
        /// periods. For example, 7 full months gives Month1, Month3 and Month6, and zero full
        /// months gives an empty list.
        /// </summary>
        public List<ForecastLength> GetAvailableForecastBasis()
        {
            var allPastStatCount = GetAllPeriodsInfo(true).Where(pi => pi.NetStatType == ColumnStatPeriodType.PastFull).Count();
            if (allPastStatCount == 0)
            {
                return new List<ForecastLength>();
            }
            List<ForecastLength> forecastLengths = new List<ForecastLength>();
            forecastLengths.Add(ForecastLength.Month1);
            if (allPastStatCount >= 3)
            {
                forecastLengths.Add(ForecastLength.Month3);
            }
            if (allPastStatCount >= 6)
            {
                forecastLengths.Add(ForecastLength.Month6);
            }
            if (allPastStatCount >= 12)
            {
                forecastLengths.Add(ForecastLength.Month12);
            }
            if (allPastStatCount >= 18)
            {
                forecastLengths.Add(ForecastLength.Month18);
            }
            if (allPastStatCount >= 24)
            {
                forecastLengths.Add(ForecastLength.Month24);
            }
            if (allPastStatCount >= 36)
            {
                forecastLengths.Add(ForecastLength.Month36);
            }

            return forecastLengths;
        }

        /// <summary>
        /// Turns net income per period into a running total, ordered by period start. For example,
        /// net incomes 100, -40 and 60 become 100, 60 and 120. The sum is written into the existing
        /// items in place.
        /// </summary>
        public ExpensesStatistics GetNetWorthStatistics(ForecastLength forecastBasis, ForecastLength forecastLength)
        {
            var netIncomeStats = GetNetIncomeStatistics(forecastBasis, forecastLength);

            var result = new ExpensesStatistics();
            result.Values = netIncomeStats.Values.OrderBy(s => s.PeriodStartDate).ToList();
            for (int i = 1; i < result.Values.Count; i++)
            {
                result.Values[i].Value += result.Values[i - 1].Value;
            }
            return result;
        }

        /// <summary>
        /// Income lists income categories and expenses list expense categories together with closed
        /// goals, merged by Union. Both tag types list every tag.
        /// </summary>
        public IList<HistoryStatisticItem> CategoriesToDisplayInHistoryStatistic(StatisticType type)
        {
            var items = new List<HistoryStatisticItem>();

            switch (type)
            {
                case StatisticType.Income:
                    _categoryService.Get(CategoryType.Income).ForEach(
                        income => items.Add(new HistoryStatisticItem(income.Uid, income.Name)));
                    break;
                case StatisticType.IncomeByTag:
                    _tagService.GetAll().ToList().ForEach(
                        tag => items.Add(new HistoryStatisticItem(tag.Uid, tag.Name)));
                    break;
                case StatisticType.Expenses:
                    var expenses = _categoryService.Get(CategoryType.Expense);
                    var goals =
                        _categoryService.Get(CategoryType.Goal).Where(goal => goal.GoalClosed);
                    expenses.Union(goals).ToList().ForEach(expense =>
                        items.Add(new HistoryStatisticItem(expense.Uid, expense.Name)));
                    break;
                case StatisticType.ExpensesByTag:
                    _tagService.GetAll().ToList().ForEach(tag =>
                        items.Add(new HistoryStatisticItem(tag.Uid, tag.Name)));
                    break;
            }

            return items;
        }

        /// <summary>
        /// Builds a label for the interval from the configured period duration. A one-month period
        /// starting on day 1 shows month and year. A three-month period shows the start and end
        /// month. A twelve-month period starting on a date accepted by IsFirstDayOfYear shows the
        /// year alone. Any other interval shows both dates in short form.
        /// </summary>
        public string GetPeriodNameForPieStatistics(DateInterval interval)
        {
            var startDate = interval.StartDateInclude;
            var endDate = interval.EndDateInclude;
            var culture = Text.CurrentCultureInfo;
            string result;
            if (settingsService.DurationOfPeriod == DurationOfPeriod.Months1 && startDate.Day == 1)
            {
                const string format = "MMMM yyyy";
                result = startDate.ToString(format, culture);
            }
            else if (settingsService.DurationOfPeriod == DurationOfPeriod.Months3 && startDate.Day == 1)
            {
                const string format = "MMMM yyyy";
                result = string.Format("{0} - {1}", startDate.ToString(format, culture),
                                       endDate.ToString(format, culture));
            }
            else if (settingsService.DurationOfPeriod == DurationOfPeriod.Months12 && IsFirstDayOfYear(startDate))
            {
                result = startDate.ToString("yyyy", culture);
            }
            else
            {
                result = string.Format("{0} - {1}", startDate.ToShortDateStringCultured(),
                                       endDate.ToShortDateStringCultured());
            }
            return result;
        }

        /// <summary>
        /// Accepts the first of January and the first of April, so a twelve-month period starting
        /// on either is labelled by its start year.
        /// </summary>
        private static bool IsFirstDayOfYear(DateTime date)
        {
            return (date.Day == 1 && date.Month == 1) || (date.Day == 1 && date.Month == 4);
        }

        /// <summary>
        /// Starts at the period containing the later of the earliest transaction date and
        /// PeriodStartsAt, then steps forward one period at a time. In month mode it uses default
        /// month periods; otherwise it uses the configured duration anchored at PeriodStartsAt. The
        /// result always has at least one entry, and entries are in chronological order.
        /// </summary>
        private List<ColumnStatPeriodInfo> GetAllPeriodsInfo(bool useMonthPeriod)
        {
            var pastStats = new List<ColumnStatPeriodInfo>();
            var earliestTransactionDate = transactionRepository.GetEarliestTransactionDate();
            // Clamps the start so periods before PeriodStartsAt are never listed. This clamped
            // date is also used to classify the first period.
            var periodStartsAtOrLaterEarliest = earliestTransactionDate > settingsService.PeriodStartsAt ? earliestTransactionDate : settingsService.PeriodStartsAt;
            var periodNumber = useMonthPeriod ?
                _budgetingPeriodsService.GetDefaultMonthPeriodNumber(periodStartsAtOrLaterEarliest, settingsService.GetDefaultPeriodStartsAt())
                :
                _budgetingPeriodsService.GetPeriodNumber(settingsService.PeriodStartsAt, periodStartsAtOrLaterEarliest, settingsService.DurationOfPeriod);

            var lastTransactionDate = transactionRepository.GetLatestTransactionDate();

            while (true)
            {
                var sp = new ColumnStatPeriodInfo();
                if (useMonthPeriod)
                {
                    sp.DateInterval = _budgetingPeriodsService.CreateDefaultMonthBudgetingDateInterval(periodNumber, settingsService.GetDefaultPeriodStartsAt());
                    sp.NetStatType = GetColumnStatPeriodType(sp.DateInterval, periodStartsAtOrLaterEarliest);
                    pastStats.Add(sp);
                }
                else
                {
                    sp.DateInterval = _budgetingPeriodsService.CreateBudgetingDateInterval(periodNumber, settingsService.DurationOfPeriod, settingsService.PeriodStartsAt);
                    sp.NetStatType = GetColumnStatPeriodType(sp.DateInterval, periodStartsAtOrLaterEarliest);
                    pastStats.Add(sp);
                }
                // The check runs after the period is added, so the period containing the latest
                // transaction is included. If the latest transaction falls exactly on a period's
                // exclusive end, one more period is added.
                if (lastTransactionDate < sp.DateInterval.EndDateExclude)
                {
                    break;
                }
                periodNumber++;
            }
            
            return pastStats;
        }

        /// <summary>
        /// A period is PastFull only when it starts on or after the clamped start date and its
        /// inclusive end is before today. Both the first, partly covered period and any period not
        /// yet finished are classed as PastFirstNonFull.
        /// </summary>
        private ColumnStatPeriodType GetColumnStatPeriodType(DateInterval dateInterval, DateTime earliestTransactionDate)
        {
            var searchEndDate = DateTime.Now.Date;
            if ((earliestTransactionDate <= dateInterval.StartDateInclude) && (dateInterval.EndDateInclude < searchEndDate))
            {
                return ColumnStatPeriodType.PastFull;
            }
            return ColumnStatPeriodType.PastFirstNonFull;
        }

        /// <summary>
        /// Queries getStats once per period and stamps each item with its period start. Items then
        /// go to OtherStats or FullStats by period type, in chronological order. When
        /// loadEmptyValues is false, empty items are dropped.
        /// </summary>
        private ColumnStatistics<TStatistics> LoadStatistics<TStatistics>(
            GetStatisticsForPeriodDelegate<TStatistics> getStats,
            bool useMonthPeriod,
            bool loadEmptyValues)
            where TStatistics : IDateStatistics
        {
            var stats = new ColumnStatistics<TStatistics>();
            var periodInfos = GetAllPeriodsInfo(useMonthPeriod);
            for (var i = 0; i < periodInfos.Count(); i++)
            {
                var statItem = getStats(periodInfos[i].DateInterval);
                if (loadEmptyValues || !statItem.IsEmpty)
                {
                    statItem.PeriodStartDate = periodInfos[i].DateInterval.StartDateInclude;
                    if (periodInfos[i].NetStatType == ColumnStatPeriodType.PastFirstNonFull)
                    {
                        stats.OtherStats.Add(statItem);
                    }
                    else if (periodInfos[i].NetStatType == ColumnStatPeriodType.PastFull)
                    {
                        stats.FullStats.Add(statItem);
                    }
                }
            }

            return stats;
        }

        /// <summary>
        /// Forecasts by moving average. Each new item averages the last forecastBasis months of
        /// values, including items already forecast, and starts where the previous item's period
        /// ends. For example, with values 100, 200 and 300, a basis of 2 and a length of 2, the
        /// results are 250 and then (300+250)/2 = 275. A basis below 1 or longer than the history
        /// is logged and yields an empty list. Only the forecast items are returned.
        /// </summary>
        private IList<OneValueStatistics> GetNetIncomeForecast(
            IList<OneValueStatistics> stats,
            ForecastLength forecastBasis,
            ForecastLength forecastLength)
        {
            var pastStatsCountForAnalizys = ForecastLengthHelper.ToMonths(forecastBasis);
            var finalStatCount = ForecastLengthHelper.ToMonths(forecastLength);

            if ((pastStatsCountForAnalizys > stats.Count) || (pastStatsCountForAnalizys < 1))
            {
                logger.Report(new ArgumentException("pastStatsCount"), "pastStatsCount");
                return new List<OneValueStatistics>();
            }

            var newStat = new List<OneValueStatistics>(stats);

            for (int i = finalStatCount; i > 0; i--)
            {
                decimal sum = decimal.Zero;
                // Walks back over the last pastStatsCountForAnalizys items, from index Count-1
                // down to Count-pastStatsCountForAnalizys.
                for (int j = newStat.Count - 1; j > newStat.Count - pastStatsCountForAnalizys - 1; j--)
                {
                    sum += newStat[j].Value;
                }
                sum = sum / pastStatsCountForAnalizys;
                var newStatItem = new OneValueStatistics
                {
                    PeriodStartDate = _budgetingPeriodsService.GetPeriodEndDateExcludeForecast(newStat[newStat.Count - 1].PeriodStartDate, settingsService.GetDefaultPeriodStartsAt()),
                    Value = sum
                };
                newStat.Add(newStatItem);
            }

            return newStat.Skip(stats.Count).ToList();
        }

        /// <summary>
        /// Category types and tag types use different pie builders; any other type yields an empty
        /// list.
        /// </summary>
        private IList<CategoryPeriodStatistics> PrepareFullPieStatistics(
            IList<InternalSubcategoryPeriodStatistics> periodStatisticForCategories,
            StatisticType type,
            decimal totalAmount)
        {
            switch (type)
            {
                case StatisticType.Expenses:
                case StatisticType.Income:
                    return PrepareFullPieStatisticsForCategories(periodStatisticForCategories, totalAmount);
                case StatisticType.ExpensesByTag:
                case StatisticType.IncomeByTag:
                    return PrepareFullPieStatisticsForTags(periodStatisticForCategories, totalAmount);
            }
            return new List<CategoryPeriodStatistics>();
        }

        /// <summary>
        /// Groups rows by category. In each group the row with the largest amount is taken as the
        /// category entry and the remaining rows become its tag sub-entries. Groups are ordered by
        /// that largest amount, descending. Example: group A has rows 100, 60 and 40, and group B
        /// has 50. Then totalChildAmount is 150 and A's PercentForPie is 100/150. Sub-entry 60 gets
        /// PercentForPie 60/100, where 100 is the sum of the other rows, and Percent 60/100, where
        /// 100 is A's largest row.
        /// </summary>
        private List<CategoryPeriodStatistics> PrepareFullPieStatisticsForCategories(
            IList<InternalSubcategoryPeriodStatistics> periodStatisticForCategories,
            decimal totalAmount)
        {
            var result = new List<CategoryPeriodStatistics>();
            var ordered = periodStatisticForCategories.GroupBy(s => s.CategoryUid).OrderByDescending(g => g.Max(s => s.Amount));

            var totalChildAmount = ordered.Sum(g => g.Max(s => s.Amount));
            int index = 0;
            foreach (var group in ordered)
            {
                // If several rows share the largest amount, the first of them becomes the category
                // entry.
                var maxStat = group.FirstOrDefault(stat => stat.Amount == group.Max(s => s.Amount));
                var others = group.Except(new[] { maxStat });
                var parentCategory = _categoryService.Get(maxStat.CategoryUid);
                var statistics = new CategoryPeriodStatistics();
                statistics.Uid = parentCategory.Uid;
                statistics.Name = parentCategory.Name;
                statistics.Amount = maxStat.Amount;
                statistics.AmountDescription = _currencyService.FormatMoney(statistics.Amount);
                statistics.PercentForPie = totalChildAmount == decimal.Zero ? decimal.One : statistics.Amount / totalChildAmount;
                statistics.Percent = totalAmount == decimal.Zero ? decimal.One : statistics.Amount / totalAmount;
                // Top-level colors follow descending amount order; sub-entry colors restart from
                // index zero within each category.
                statistics.Color = _colorGenerator.ColorFromIndex(index);
                result.Add(statistics);
                index++;

                var totalOtherAmount = others.Sum(s => s.Amount);
                int indexOther = 0;
                foreach (var stat in others.OrderByDescending(s => s.Amount))
                {
                    parentCategory = _categoryService.Get(stat.CategoryUid);
                    var subCategory = _tagService.Get(stat.TagUid);

                    var subStatistics = new CategoryPeriodStatistics();
                    subStatistics.Uid = parentCategory.Uid;
                    // A sub-entry is named after its tag, or gets the localized "without tags"
                    // text when no tag is found for the TagUid.
                    subStatistics.Name = subCategory == null ? Text.Current.WithoutTags : subCategory.Name;
                    subStatistics.Amount = stat.Amount;
                    subStatistics.AmountDescription = _currencyService.FormatMoney(subStatistics.Amount);
                    subStatistics.PercentForPie = totalChildAmount == decimal.Zero ? decimal.One : subStatistics.Amount / totalOtherAmount;
                    subStatistics.Percent = totalAmount == decimal.Zero ? decimal.One : subStatistics.Amount / maxStat.Amount;
                    subStatistics.Color = _colorGenerator.ColorFromIndex(indexOther);
                    statistics.SubStatistics.Add(subStatistics);
                    indexOther++;
                }
            }

            return result;
        }

        /// <summary>
        /// Tagged rows are merged by tag name, so the same tag across several categories becomes
        /// one entry that keeps the first row's CategoryUid. Untagged rows are summed into a final
        /// "without tags" entry, added only when that sum is positive. Example: tag X rows 50 and
        /// 30 plus an untagged row of 20 give a pie total of 100. Tag X then has 80 (PercentForPie
        /// 0.8) and "without tags" has 20 (PercentForPie 0.2).
        /// </summary>
        private List<CategoryPeriodStatistics> PrepareFullPieStatisticsForTags(
            IList<InternalSubcategoryPeriodStatistics> periodStatisticForCategories,
            decimal totalAmount)
        {
            var result = new List<CategoryPeriodStatistics>();

            // Lazy query; it is enumerated again by each Sum and by the loop.
            var withTags = periodStatisticForCategories.Where(s => !string.IsNullOrEmpty(s.TagUid));

            var amountForTransactionsWithoutTags =
                periodStatisticForCategories.Where(s => string.IsNullOrEmpty(s.TagUid)).Sum(s => s.Amount);

            var totalAmountForTransactionsWithTags = withTags.Sum(s => s.Amount);
            
            var totalAmountForPie = totalAmountForTransactionsWithTags + amountForTransactionsWithoutTags;

            int i = 0;
            foreach (var tagStat in withTags.OrderByDescending(s => s.Amount))
            {
                var tag = _tagService.Get(tagStat.TagUid);
                var existing =
                    result.FirstOrDefault(
                        s => s.Name == tag.Name);

                if (existing != null)
                {
                    i--;
                    existing.Amount += tagStat.Amount;
                    existing.AmountDescription = _currencyService.FormatMoney(existing.Amount);
                    existing.PercentForPie = totalAmountForPie == decimal.Zero
                                                 ? decimal.One
                                                 : existing.Amount / totalAmountForPie;
                    existing.Percent = totalAmount == decimal.Zero ? decimal.One : existing.Amount / totalAmount;
                }
                else
                {
                    var statistics = new CategoryPeriodStatistics();
                    statistics.Uid = tagStat.CategoryUid;
                    statistics.Name = tag.Name;
                    statistics.Amount = tagStat.Amount;
                    statistics.AmountDescription = _currencyService.FormatMoney(statistics.Amount);
                    statistics.PercentForPie = totalAmountForPie == decimal.Zero ? decimal.One : statistics.Amount / totalAmountForPie;
                    statistics.Percent = totalAmount == decimal.Zero ? decimal.One : statistics.Amount / totalAmount;
                    statistics.Color = _colorGenerator.ColorFromIndex(i);
                    i++;
                    result.Add(statistics);
                }
            }

            // A "without tags" entry has an empty Uid and takes the color index that follows the
            // tag entries.
            if (amountForTransactionsWithoutTags > decimal.Zero)
            {
                var tagStat = new CategoryPeriodStatistics();
                tagStat.Uid = string.Empty;
                tagStat.Name = Text.Current.WithoutTags;
                tagStat.Amount = amountForTransactionsWithoutTags;
                tagStat.AmountDescription = _currencyService.FormatMoney(tagStat.Amount);
                tagStat.PercentForPie = totalAmountForPie == decimal.Zero
                                             ? decimal.One
                                             : tagStat.Amount / totalAmountForPie;
                tagStat.Percent = totalAmount == decimal.Zero ? decimal.One : tagStat.Amount / totalAmount;
                tagStat.Color = _colorGenerator.ColorFromIndex(i);
                result.Add(tagStat);
            }

            return result;
        }

        /// <summary>
        /// Reduces the manager's dates to distinct calendar days. A null or empty result from the
        /// manager yields an empty list.
        /// </summary>
        public IEnumerable<DateTime> GetDatesForDailyStatistcs(
            IEnumerable<string> categoryUids, DateInterval period)
        {
            IEnumerable<DateTime> result = new List<DateTime>();
            var dates = _statisticsManager.GetDatesForDailyStatistcs(categoryUids, period);
            if (dates != null && dates.Any())
            {
                result = dates.Select(date => date.Date.Date).Distinct(new DateComparer());
            }

            return result;
        }

        /// <summary>
        /// Treats two values as equal when they fall on the same calendar day, and hashes only the
        /// date part, so times within one day collapse together.
        /// </summary>
        private class DateComparer : IEqualityComparer<DateTime>
        {
            public bool Equals(DateTime x, DateTime y)
            {
                return x.Date == y.Date;
            }

            public int GetHashCode(DateTime analytic)
            {
                return analytic == null ? 0 : analytic.Date.GetHashCode();
            }
        }

        /// <summary>
        /// Rows are sorted by ascending amount, so expenses (negative) come first, largest expense
        /// first. Percent divides each amount by the sum of negative amounts. For example, -30, -10
        /// and 50 give 0.75, 0.25 and -1.25. With no expenses the divisor is int.MaxValue, which
        /// keeps the percentages near zero instead of dividing by zero.
        /// </summary>
        public IEnumerable<CategoryDailyStatistics> GetDailyStatisticsValues(
            IEnumerable<string> categoryUids, DateTime date)
        {
            var categoryStats = new List<CategoryDailyStatistics>();
            var dateStats = _statisticsManager.GetDailyStatisticsAmount(categoryUids, date.Date)
                .OrderBy(statistics => statistics.Amount);

            var totalAmount = dateStats.Where(s=>s.Amount<decimal.Zero).Sum(s => s.Amount);
            totalAmount = totalAmount == decimal.Zero ? int.MaxValue : totalAmount;

            int i = 0;
            foreach (var dateStat in dateStats)
            {
                var categoryStat = new CategoryDailyStatistics();
                var category = _categoryService.Get(dateStat.CategoryUid);
                // Positive amounts are shown with a sign; zero and negative amounts are shown as
                // their magnitude.
                string strAmount = dateStat.Amount > decimal.Zero
                                           ? _currencyService.FormatMoneyWithSign(dateStat.Amount)
                                           : _currencyService.FormatMoney(-dateStat.Amount);

                categoryStat.FormattedAmount = strAmount;
                categoryStat.Amount = dateStat.Amount;
                categoryStat.CategoryUid = dateStat.CategoryUid;
                categoryStat.CategoryName = category.Name;
                categoryStat.Percent = dateStat.Amount / totalAmount;
                // Expenses take consecutive palette colors; incomes and zero amounts are gray.
                categoryStat.Color = categoryStat.Amount < decimal.Zero ? _colorGenerator.ColorFromIndex(i++) : _colorGenerator.Gray;
                categoryStats.Add(categoryStat);
            }
                
            return categoryStats;
        }

   
        /// <summary>
        /// Lists distinct operation days on or after the same clamped start date that
        /// GetAllPeriodsInfo uses.
        /// </summary>
        public IList<DateTime> GetAvailableDatesForDailyBills()
        {
            var earliestTransactionDate = transactionRepository.GetEarliestTransactionDate();
            var periodsStartDate = earliestTransactionDate > settingsService.PeriodStartsAt
                                     ? earliestTransactionDate
                                     : settingsService.PeriodStartsAt;
            var availableDates = transactionRepository.AllOperationDays
                .Where(date => date >= periodsStartDate).Distinct(new DateComparer());
            return availableDates.ToList();
        }  

        /// <summary>
        /// Sums one day across all categories: positive amounts count as income, zero and negative
        /// as expense. TotalAmount is their sum. Each entry is listed under its top-level category.
        /// For example, subcategory S of P at -20 plus P itself at -5 gives a P entry of -25 with
        /// one S sub-entry.
        /// </summary>
        public DayStatistics GetDayStatistics(DateTime date)
        {
            var dayStats = _statisticsManager.GetDailyStatisticsAmount(null, date.Date);
            var dayStatistics = new DayStatistics();
            foreach (var dayStat in dayStats)
            {
                if (dayStat.Amount > decimal.Zero)
                {
                    dayStatistics.IncomeAmount += dayStat.Amount;
                }
                else
                {
                    dayStatistics.ExpenseAmount += dayStat.Amount;
                }

                var subCategory = _categoryService.Get(dayStat.CategoryUid);
                var parentCategory = string.IsNullOrEmpty(subCategory.ParentUid)
                                         ? null
                                         : _categoryService.Get(subCategory.ParentUid);

                // For a subcategory, the parent entry gets zero here because
                // AddSubcategoryDayStatisticsEntry adds the amount to the parent. This avoids
                // counting the amount twice.
                var parentEntry = AddParentDayStatisticsEntryIfNeeded(dayStatistics, parentCategory ?? subCategory, parentCategory == null ? dayStat.Amount : decimal.Zero);

                if (parentCategory != null)
                {
                    AddSubcategoryDayStatisticsEntry(parentEntry, subCategory, dayStat.Amount);
                }
            }
            dayStatistics.TotalAmount = dayStatistics.IncomeAmount + dayStatistics.ExpenseAmount;
            return dayStatistics;
        }

        /// <summary>
        /// Adds the amount to the existing entry for the category Uid, or appends a new entry when
        /// none exists yet.
        /// </summary>
        private DayStatisticsEntry AddParentDayStatisticsEntryIfNeeded(DayStatistics dayStat, Category category, decimal amount)
        {
            int index = IndexOfParentDayStatEntry(dayStat, category.Uid);

            if (index > -1)
            {
                var existing = dayStat.Stats[index];
                existing.Amount += amount;
                return existing;
            }

            var statEntry = new DayStatisticsEntry
            {
                CategoryUid = category.Uid,
                CategoryName = category.Name,
                Amount = amount,
            };

            dayStat.Stats.Add(statEntry);
            return statEntry;
        }

        /// <summary>
        /// Always appends a new sub-entry, even for a subcategory already listed, and adds the
        /// amount to the parent's total.
        /// </summary>
        private void AddSubcategoryDayStatisticsEntry(DayStatisticsEntry parentEntry, Category subcategory, decimal amount)
        {
            var subEntry = new DayStatisticsEntry
            {
                CategoryUid = subcategory.Uid,
                CategoryName = subcategory.Name,
                Amount = amount,
            };
            parentEntry.Subcategories.Add(subEntry);
            parentEntry.Amount += amount;
        }

        /// <summary>
        /// Returns -1 when no entry has this Uid; otherwise the position of the first match in
        /// Stats.
        /// </summary>
        private int IndexOfParentDayStatEntry(DayStatistics dayStat, string parentUid)
        {
            var existing =
                dayStat.Stats.FirstOrDefault(
                    s => s.CategoryUid == parentUid);

            if (existing == null)
            {
                return -1;
            }
            return dayStat.Stats.IndexOf(existing);
        }
    }
}
