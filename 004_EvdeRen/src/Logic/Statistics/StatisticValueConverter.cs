/*
 * Turns per-period rows from the statistics queries into Statistic objects, one method per kind of
 * chart. Totals and per-category series get a limit: each category's periodized budget limit
 * converted to the default currency, summed for the all-expenses and all-incomes totals.
 * Per-category and per-tag series are grouped by key, kept only when their total is positive, and
 * sorted by average. The cash-flow method rebuilds balances backwards from each category's present
 * amount, and the net-income method adds a running total as a second series.
 */
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Data.Statistics;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic.Statistics
{
	public class StatisticValueConverter : IStatisticValueConverter
	{
		private readonly EvdeRen.Logic.Services.ICurrencyService currencyService;
		private readonly EvdeRen.Data.IIdFactory guidFactory;
		private readonly EvdeRen.Logic.Categories.ICategoryService categoryService;
		private readonly Evderen.Services.CommonLogic.Categories.ICategoryBudgetHelper categoryBudgetHelper;

		public StatisticValueConverter(EvdeRen.Logic.Services.ICurrencyService currencyService,
										EvdeRen.Data.IIdFactory guidFactory,
										global::Evderen.Services.CommonLogic.Categories.ICategoryBudgetHelper categoryBudgetHelper,
										EvdeRen.Logic.Categories.ICategoryService categoryService)
		{
			this.currencyService = currencyService;
			this.categoryService = categoryService;
			this.guidFactory = guidFactory;
			this.categoryBudgetHelper = categoryBudgetHelper;
		}

		public Statistic ConvertToAllExpensesStataistic(IEnumerable<StatisticValueDBWrapper> values, Evderen.Services.CommonLogic.Enums.DurationOfPeriod periodDuration)
		{
			// One fresh uid is shared by the total statistic and every one of its values.
			var uid = guidFactory.Create();

			var statisticValues = values.Select(value => new StatisticValue(uid, value.Amount, value.Period)).ToList();

			// Sums the periodized limit of every expense category and every goal not closed, each
			// converted from its own currency to the default one before adding.
			var expenseLimit = categoryService.GetAll(false, true)
					.Where(category => category.CategoryType == CategoryType.Expense ||
						(category.CategoryType == CategoryType.Goal && !category.GoalClosed))
					.Sum(category => currencyService.ConvertToDefault(categoryBudgetHelper.CalculatePeriodizedLimitAmount(category, periodDuration), category.CurrencyId));

			return new Statistic(uid, Text.Current.ExpenseLbl, 2, statisticValues, expenseLimit, false);
		}

		public Statistic ConvertToAllIncomesStataistic(IEnumerable<StatisticValueDBWrapper> values, Evderen.Services.CommonLogic.Enums.DurationOfPeriod periodDuration)
		{
			var uid = guidFactory.Create();

			var statisticValues = values.Select(value => new StatisticValue(uid, value.Amount, value.Period)).ToList();

			// Only income categories contribute to the income limit.
			var incomeLimit = categoryService.GetAll(false, true)
					.Where(category => category.CategoryType == CategoryType.Income)
					.Sum(category => currencyService.ConvertToDefault(categoryBudgetHelper.CalculatePeriodizedLimitAmount(category, periodDuration), category.CurrencyId));

			return new Statistic(uid, Text.Current.Income3, 8, statisticValues, incomeLimit, false);
		}

		public IEnumerable<Statistic> ConvertToCategoryStatistics(IEnumerable<StatisticValueDBWrapper> values, Evderen.Services.CommonLogic.Enums.DurationOfPeriod periodDuration)
		{
			var statistics = new List<Statistic>();

			var groups = values.GroupBy(value => value.CategoryUid)
					.Where(group => group.Sum(value => value.Amount) > decimal.Zero);  //filter by sum later because we need to consider some values for averages since we need to see all data in a certain period to represent average correctly
			// Index follows the order in which categories first appear in the input, not the final
			// order by average.
			int index = 0;
			foreach (var group in groups)
			{
				var category = categoryService.Get(group.Key);
				string uid = group.Key;
				var converted = group.Select(value => new StatisticValue(uid, value.Amount, value.Period)).ToList();
				// The category's limit for this period length is converted to the default currency
				// before it is attached.
				var convertedLimit = currencyService.ConvertToDefault(categoryBudgetHelper.CalculatePeriodizedLimitAmount(category, periodDuration), category.CurrencyId);
				var stat = new Statistic(uid, category.Name, index, converted, convertedLimit, false);
				statistics.Add(stat);

				index++;
			}

			return statistics.OrderByDescending(statistic => statistic.Avg);
		}

		public IEnumerable<Statistic> ConvertToTagStatistic(IEnumerable<StatisticValueDBWrapper> values)
		{
			var statistics = new List<Statistic>();

			var groups = values.GroupBy(value => value.TagName)
					.Where(group => group.Sum(value => value.Amount) > decimal.Zero);   //filter by sum later because we need to consider some values for averages since we need to see all data in a certain period to represent average correctly
			int index = 0;
			foreach (var group in groups)
			{
				// Equal tag names share a uid built from the string hash code; that hash can
				// differ between process runs on .NET Core. Tag series carry no limit.
				string uid = group.Key.GetHashCode().ToString();
				var converted = group.Select(value => new StatisticValue(uid, value.Amount, value.Period)).ToList();
				var stat = new Statistic(uid, group.Key, index, converted, null, false);
				statistics.Add(stat);

				index++;
			}

			return statistics.OrderByDescending(statistic => statistic.Avg);
		}

		public IEnumerable<Statistic> ConvertToCashFlowStatistic(List<StatisticValueDBWrapper> values, DateInterval interval)
		{
			var statistics = new List<Statistic>();

			var groups = values.GroupBy(value => value.CategoryUid);

			int index = 0;
			foreach (var group in groups)
			{
				if (!group.Any())
				{
					return statistics;
				}

				var category = categoryService.Get(group.Key);
				string uid = group.Key;

				var statisticValueslist = new List<StatisticValue>();
				// Latest period first, so the walk below starts from the present value and goes
				// back in time.
				var ordered = group.OrderByDescending(v => v.Period).ToList();

				// The starting value is the category's amount for debts and its periodized limit
				// otherwise, converted to the default currency and placed at the latest period.
				decimal limit = category.CategoryType == CategoryType.Debt ? category.Amount : category.PeriodizedLimitAmount;
				var convertedLimit = currencyService.ConvertToDefault(limit, category.CurrencyId);

				statisticValueslist.Add(new StatisticValue(uid, convertedLimit, ordered[0].Period));
				for (int i = 1; i < ordered.Count; i++)
				{
					// Each earlier period gets the value of the period after it plus that later
					// period's amount. With a start of 100 and amounts 10 (latest), 20, 5
					// (earliest), front inserts give 130, 110, 100 in period order.
					decimal amount = statisticValueslist[0].Amount + ordered[i - 1].Amount;
					statisticValueslist.Insert(0, new StatisticValue(uid, amount, ordered[i].Period));
				}


				// When the filter ended before today, the latest entry comes from the extra
				// interval up to today that GetAccountsStatistic adds; it only carried the present
				// amount back and is removed.
				if (interval.EndDateExclude < DateTime.Now.Date)
				{
					statisticValueslist.RemoveAt(statisticValueslist.Count - 1);
				}

				// Categories excluded from balance, debts and deleted categories are passed to
				// Statistic with this flag set.
				bool isOutOfValueList = category.ExceptFromBalance || category.CategoryType == CategoryType.Debt || category.Deleted;
				var stat = new Statistic(uid, category.Name, index, statisticValueslist, null, isOutOfValueList);
				statistics.Add(stat);

				index++;
			}

			// Series that are zero at both maximum and minimum are dropped; the rest are ordered
			// with ExceptFromBalance true first, then by descending average.
			return statistics.Where(statistic => statistic.Max != 0 || statistic.Min != 0)
				.OrderByDescending(statistic => statistic.ExceptFromBalance)
				.ThenByDescending(statistic => statistic.Avg);
		}

		public IEnumerable<Statistic> ConvertToNetIncomeStataistics(List<StatisticValueDBWrapper> statisticValues)
		{
			var uidNetIncome = guidFactory.Create();
			var uidCapital = guidFactory.Create();

			var values1 = new List<StatisticValue>();   //net income statistic
			var values2 = new List<StatisticValue>();   //capital statistic

			// Chronological order matters because capital is a running sum: amounts 10, -5, 20
			// give capital 10, 5, 25 while net income stays 10, -5, 20.
			foreach (var value in statisticValues.OrderBy(value => value.Period))
			{
				values1.Add(new StatisticValue(uidNetIncome, value.Amount, value.Period));

				// LastOrDefault is null only on the first pass, so the running total starts from
				// zero.
				var prevCapitalStatistic = values2.LastOrDefault();
				decimal prevValue = prevCapitalStatistic == null ? 0 : prevCapitalStatistic.Amount;
				values2.Add(new StatisticValue(uidCapital, value.Amount + prevValue, value.Period));
			}

			var netIncomeStatistic = new Statistic(uidNetIncome, Text.Current.NetIncome, 8, values1, null, false);       //net income - index = 8, because it should be last on linear graph
			var capitalStatistic = new Statistic(uidCapital, Text.Current.Capital, 12, values2, null, false);         //capital - index = 12, because it should be first on linear graph

			return new[] { capitalStatistic, netIncomeStatistic };
		}
	}
}
