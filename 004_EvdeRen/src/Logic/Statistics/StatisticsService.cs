/*
 * Answers each statistics request by splitting the filter's interval into budgeting periods,
 * querying the repository once per period, and handing the collected rows to the converter that
 * shapes them into Statistic objects. GetAllPeriods builds the period list from the filter and
 * from the earliest and latest matching transaction dates, clipping the first and last periods to
 * the filter's interval. Every public method checks the cancellation token before each period's
 * query and returns an empty list once it is set, discarding rows already read.
 */
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Data.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Logic.Statistics
{
	public class StatisticsService : IStatisticsService
	{
		private readonly global::Evderen.Logic.Transactions.Interfaces.ITransactionService transactionService;
		private readonly global::Data.Statistics.IStatisticsRepository statisticsRepository;
		private readonly global::Evderen.Services.CommonLogic.Budgeting.IBudgetingPeriodService budgetingPeriodService;
		private readonly IStatisticValueConverter statisticValueConverter;

		public StatisticsService(global::Data.Statistics.IStatisticsRepository statisticsRepository,
						global::Evderen.Logic.Transactions.Interfaces.ITransactionService transactionService,
						IStatisticValueConverter statisticValueConverter,
						global::Evderen.Services.CommonLogic.Budgeting.IBudgetingPeriodService budgetingPeriodService)
		{
			this.statisticsRepository = statisticsRepository;
			this.budgetingPeriodService = budgetingPeriodService;
			this.transactionService = transactionService;
			this.statisticValueConverter = statisticValueConverter;
		}

		public IEnumerable<Statistic> GetExpenseAndIncomeSumsStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);
			var expenseValues = new List<StatisticValueDBWrapper>();
			var incomeValues = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				// Each period adds exactly one row of each kind, so expense and income rows line
				// up period by period.
				expenseValues.Add(statisticsRepository.GetExpensesSum(filter.ExpenseUIds, filter.AccountUIds, filter.TagNames, period));
				incomeValues.Add(statisticsRepository.GetIncomeSum(filter.IncomeUIds, filter.AccountUIds, filter.TagNames, period));
			}

			var expenseStatistic = statisticValueConverter.ConvertToAllExpensesStataistic(expenseValues, filter.PeriodDuration);
			var incomeStatistic = statisticValueConverter.ConvertToAllIncomesStataistic(incomeValues, filter.PeriodDuration);

			// Both statistics are returned if either has data, so an empty one still appears
			// beside a non-empty one; if both are empty the result is empty.
			if (!expenseStatistic.IsEmpty || !incomeStatistic.IsEmpty)
			{
				return new List<Statistic> { expenseStatistic, incomeStatistic };
			}

			return new List<Statistic>();
		}
		public IEnumerable<Statistic> GetNetIncomeStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				values.Add(statisticsRepository.GetNetIncome(filter.IncomeUIds, filter.ExpenseUIds, filter.AccountUIds, filter.TagNames, period));
			}

			var statistic = statisticValueConverter.ConvertToNetIncomeStataistics(values);

			// Net income and capital come from the same rows; both are returned if any one is
			// non-empty.
			if (statistic.Any(statistic => !statistic.IsEmpty))
			{
				return statistic;
			}

			return new List<Statistic>();
		}
		public IEnumerable<Statistic> GetExpensesStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				// Each period yields a collection of rows, appended whole; the converter groups
				// them by category afterwards.
				var temp = statisticsRepository.GetExpensesForCategories(filter.ExpenseUIds, filter.AccountUIds, filter.TagNames, period);
				
				values.AddRange(temp);
			}

			return statisticValueConverter.ConvertToCategoryStatistics(values, filter.PeriodDuration);
		}
		public IEnumerable<Statistic> GetIncomesStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				var temp = statisticsRepository.GetIncomesForCagories(filter.IncomeUIds, filter.AccountUIds, filter.TagNames, period);
				values.AddRange(temp);
			}

			return statisticValueConverter.ConvertToCategoryStatistics(values, filter.PeriodDuration);
		}
		public IEnumerable<Statistic> GetExpenseTagsStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				var temp = statisticsRepository.GetExpensesForTags(filter.ExpenseUIds, filter.AccountUIds, filter.TagNames, period);
				values.AddRange(temp);
			}

			// Tag statistics carry no limit, so no period duration is passed.
			return statisticValueConverter.ConvertToTagStatistic(values);
		}
		public IEnumerable<Statistic> GetIncomeTagsStatistics(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				var temp = statisticsRepository.GetIncomesForTags(filter.IncomeUIds, filter.AccountUIds, filter.TagNames, period);
				values.AddRange(temp);
			}

			return statisticValueConverter.ConvertToTagStatistic(values);
		}
		public IEnumerable<Statistic> GetAccountsStatistic(Filter filter, CancellationToken token)
		{
			var periods = GetAllPeriods(filter);
			// When the filter ends before today, one more interval from the filter's end to today
			// is queried, so the cash-flow conversion can carry today's balance back into the
			// filter's periods and then drop that extra entry.
			if (filter.Interval.EndDateExclude < DateTime.Now.Date)
			{
				periods.Add(DateInterval.Create(filter.Interval.EndDateExclude, true, DateTime.Now.Date, false));
			}

			var values = new List<StatisticValueDBWrapper>();
			foreach (var period in periods)
			{
				if (token.IsCancellationRequested) { return new List<Statistic>(); }

				var temp = statisticsRepository.GetExpenseAndIncomesForAccounts(filter.AccountUIds, filter.GoalUIds, period);
				values.AddRange(temp);
			}

			return statisticValueConverter.ConvertToCashFlowStatistic(values, filter.Interval);
		}

		/// <summary>
		/// Builds consecutive budgeting periods: the first contains the later of the earliest
		/// transaction date and the filter start, the last is the first reaching the earlier of the
		/// day after the latest transaction and the filter end. If the service yields calendar
		/// months, a filter of Jan 15 to Mar 10 with transactions Jan 20 to Mar 5 gives a range of
		/// Jan 20 to Mar 6 and periods January, February and March, clipped to Jan 15–31 and Mar
		/// 1–10.
		/// </summary>
		private List<DateInterval> GetAllPeriods(Filter filter)
		{

			var periods = new List<DateInterval>();

			// Union merges the four uid lists and drops duplicates before the date lookups.
			var categories = filter.IncomeUIds.Union(filter.ExpenseUIds).Union(filter.AccountUIds).Union(filter.GoalUIds);
			var earliestTransactionDate = transactionService.GetEarliestTransactionDate(categories, filter.TagNames, filter.Interval);
			//start date from filter interval
			var intervalBudgetEndDate = earliestTransactionDate > filter.Interval.StartDateInclude ? earliestTransactionDate : filter.Interval.StartDateInclude;
			//actual latest data from transactions
			var latestTransactionDate = transactionService.GetLatestTransactionDate(categories, filter.TagNames, filter.Interval);
			//add one day because GetLatestTransactionDate will return same transaction date for last transaction so we'll skip last month budgeting period if we don't add it
			var transactionIntervalBudgetStartDate = latestTransactionDate.Date.AddDays(1);
			// The earlier of that day and the filter's inclusive end bounds the loop below.
			var intervalBudgetStartDate = transactionIntervalBudgetStartDate < filter.Interval.EndDateInclude ? transactionIntervalBudgetStartDate : filter.Interval.EndDateInclude;

			var periodNumber = budgetingPeriodService.GetPeriodNumber(filter.PeriodStartDate, intervalBudgetEndDate, filter.PeriodDuration);
			DateInterval periodDates;
			// The do-while adds at least one period, and stops after the first period whose
			// inclusive end is on or after the bound.
			do
			{
				periodDates = budgetingPeriodService.CreateBudgetingDateInterval(periodNumber, filter.PeriodDuration, filter.PeriodStartDate);
				periods.Add(periodDates);

				periodNumber++;
			} while (!(intervalBudgetStartDate <= periodDates.EndDateInclude));

			if (periods.Count > 0)
			{
				// A budgeting period can begin before the filter start, so the first one is cut
				// back to the filter's start bounds.
				if (filter.Interval.StartDateInclude > periods[0].StartDateInclude)
				{
					// The interval is read out, changed and stored back so the list holds the
					// clipped value.
					var temp = periods[0];
					temp.StartDateInclude = filter.Interval.StartDateInclude;
					temp.StartDateExclude = filter.Interval.StartDateExclude;
					periods[0] = temp;
				}

				// The last period is likewise cut at the filter's end, both inclusive and
				// exclusive bounds.
				if(filter.Interval.EndDateInclude < periods[periods.Count - 1].EndDateInclude)
				{
					var temp = periods[periods.Count - 1];
					temp.EndDateInclude = filter.Interval.EndDateInclude;
					temp.EndDateExclude = filter.Interval.EndDateExclude;
					periods[periods.Count - 1] = temp;
				}
			}

			return periods;
		}
	}
}
