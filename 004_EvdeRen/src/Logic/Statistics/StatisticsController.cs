/*
 * Turns the options and filters managers' state into query filters and loads statistics for the
 * selected statistic type through the statistics service. The constructor points both managers'
 * reload callbacks at this controller's two events, so any option or filter change reaches
 * subscribers as StatisticsFilterChanged or FeedFilterChanged. A reload chooses a service call and
 * matching filter by StatisticType, stores the result in CurrentStatistics and moves CurrentPeriod
 * to the last period of the first statistic. Reloads run under one static lock, and each new
 * reload cancels the previous token source before replacing it. The filter methods share one
 * default builder carrying the interval, period start date and period duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Tags;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Services.CommonLogic.Common;
using Logic.Extensions;
using Data.Statistics;

namespace Logic.Statistics
{
	public class StatisticsController: IStatisticsController
	{
		/// <summary>
		/// Null until the first reload stores a result.
		/// </summary>
		public IEnumerable<Statistic> CurrentStatistics { get; private set; }
		public StatisticOptionsManager Options { get; private set; }
		public event Action StatisticsFilterChanged = () => { };
		public event Action FeedFilterChanged = () => { };
		private readonly IStatisticsService statisticsService;
		private readonly ISettingsService settingsService;
		private readonly ICategoryService categoryService;
		private readonly ITagServiceNew tagService;
		private readonly IDateTimeService dateTimeService;
		private readonly ILicenseManager licenseManager;
		/// <summary>
		/// Source for the latest reload; every reload cancels the previous one before assigning a
		/// new one.
		/// </summary>
		private CancellationTokenSource cancelationTokenSource;
		
		public StatisticsController(IStatisticsService statisticsService,
									ISettingsService settingsService,
									ICategoryService categoryService,
									ITagServiceNew tagService, 
									IStatisticOptionsManager optionsManager,
									IStatisticFiltersManager filtersManager,
									IDateTimeService dateTimeService,
									ILicenseManager licenseManager)
		{
			this.statisticsService = statisticsService;
			this.settingsService = settingsService;
			this.categoryService = categoryService;
			this.tagService = tagService;
			this.dateTimeService = dateTimeService;
			this.licenseManager = licenseManager;
			OptionsManager = optionsManager;
			FiltersManager = filtersManager;
			
			// Assignment replaces the managers' default no-op callbacks, so each change in a
			// manager raises the matching event here.
			OptionsManager.ShouldReloadFeed = InvokeFeedFilterChanged;
			OptionsManager.ShouldReloadStatistics = InvokeStatisticsFilterChanged;
			
			FiltersManager.ShouldReloadFeed = InvokeFeedFilterChanged;
			FiltersManager.ShouldReloadStatistics = InvokeStatisticsFilterChanged;
		}
		
		public IStatisticOptionsManager OptionsManager { get; private set; }
		
		public IStatisticFiltersManager FiltersManager { get; private set; }
		
		public DateInterval CurrentPeriod { get; set; }
		/// <summary>
		/// Requires a type other than Sum and CashFlow, plus either a selected category or no
		/// license; Expense with no category selected and a license gives false.
		/// </summary>
		public bool TagStatisticAvailable => OptionsManager.StatisticType != StatisticType.Sum &&
		                                     OptionsManager.StatisticType != StatisticType.CashFlow &&
		                                     (FiltersManager.CategoryUIds.Any() || !licenseManager.HasLicense);
		
		public DurationOfPeriod DurationOfPeriod
		{
			get
			{
				switch (OptionsManager.StatisticPeriodType)
				{
					case StatisticPeriodType.Day:
						return DurationOfPeriod.Day;
					case StatisticPeriodType.Week:
						return DurationOfPeriod.Week;
					case StatisticPeriodType.Month:
						return DurationOfPeriod.Month;
					case StatisticPeriodType.Quarter:
						return DurationOfPeriod.Quarter;
					case StatisticPeriodType.Year:
						return DurationOfPeriod.Year;
					default:
						// Default and any unlisted period type fall back to the duration stored in
						// settings.
						return settingsService.DurationOfPeriod;
				}
			}
		}

		/// <summary>
		/// Holds the static lock, so reloads from the sync and async paths run one at a time across
		/// all instances. The token goes to the service call; when that call returns, the result is
		/// stored and true is returned, and an unlisted type throws NotImplementedException.
		/// </summary>
		private bool ReloadStatistics(CancellationToken token)
		{
			lock (lockObject)
			{
				switch (OptionsManager.StatisticType)
				{
					case StatisticType.Sum:
						CurrentStatistics = statisticsService.GetExpenseAndIncomeSumsStatistics(GetFilterForExpenseAndIncomeStatistics(), token);
						break;
					case StatisticType.NetIncome:
						CurrentStatistics = statisticsService.GetNetIncomeStatistics(GetFilterForExpenseAndIncomeStatistics(), token);
						break;
					case StatisticType.Expense:
						CurrentStatistics = statisticsService.GetExpensesStatistics(GetFilterForExpenseCategoryStatistics(), token);
						break;
					case StatisticType.ExpenseTags:
						CurrentStatistics = statisticsService.GetExpenseTagsStatistics(GetFilterForExpenseTagStatistics(), token);
						break;
					case StatisticType.Income:
						CurrentStatistics = statisticsService.GetIncomesStatistics(GetFilterForIncomeCategoryStatistics(), token);
						break;
					case StatisticType.IncomeTags:
						CurrentStatistics = statisticsService.GetIncomeTagsStatistics(GetFilterForIncomeTagStatistics(), token);
						break;
					case StatisticType.CashFlow:
						CurrentStatistics = statisticsService.GetAccountsStatistic(GetFilterForCashFlow(), token);
						break;
					default:
						throw new NotImplementedException();
				}
				
				// Runs after CurrentStatistics is replaced, so the period reflects the new result.
				SetLastPeriodAsCurrent();
				return true;
			}
		}

		public void ReloadStatistics()
		{
			CancelReloading();
			// Runs on the caller's thread; cancelling first signals a reload still in progress
			// through its old token.
			cancelationTokenSource = new CancellationTokenSource();
			ReloadStatistics(cancelationTokenSource.Token);
		}
		
		public Task<bool> ReloadStatisticsAsync()
		{
			CancelReloading();
			cancelationTokenSource = new CancellationTokenSource();
			// The lambda reads the field when the task runs, not when it is created, so a later
			// reload that replaced the source by then supplies its newer token. If the factory
			// token is cancelled before the task starts, the task ends cancelled without running.
			return (new TaskFactory(cancelationTokenSource.Token)).StartNew(()  => ReloadStatistics(cancelationTokenSource.Token));
		}
		
		public void CancelReloading()
		{
			// Does nothing before the first reload, when no source exists.
			cancelationTokenSource?.Cancel();
		}
		
		private void SetLastPeriodAsCurrent()
		{
			// An empty result leaves CurrentPeriod unchanged; otherwise the first statistic's last
			// value gives the period, and Last throws if that statistic has no values.
			if (CurrentStatistics.Any())
			{
				CurrentPeriod = CurrentStatistics.First().Values.Last().Period;
			}
		}
		
		/// <summary>
		/// Both managers reset silently, then each event is raised exactly once.
		/// </summary>
		public void ToDefault()
		{
			Reset();
			InvokeStatisticsFilterChanged();
			FeedFilterChanged();
		}

		/// <summary>
		/// Resets silently, selects the category in the filters, then UpdateByCategory picks the
		/// statistic type and raises the feed and statistics events.
		/// </summary>
		public void ToDefaultWithCategory(string categoryUid)
		{
			Reset();
			var category = categoryService.Get(categoryUid);
			FiltersManager.AddCategoryUId(categoryUid, true);
			OptionsManager.UpdateByCategory(category);
		}

		private void Reset()
		{
			OptionsManager.Reset(true);
			FiltersManager.Reset(true);
		}
		
		public void InvokeStatisticsFilterChanged()
		{
			StatisticsFilterChanged();
		}

		public void InvokeFeedFilterChanged()
		{
			FeedFilterChanged();
		}

		private FilterBuilder GetDefaultFilterBuilderForStatistics()
		{
			// Without a filter interval, statistics span from the configured period start to
			// today's date plus one year.
			var statisticInterval = FiltersManager.Interval ?? DateInterval.Create(settingsService.PeriodStartsAt, true, dateTimeService.Now.Date.AddYears(1), false);
			var filterBuilder = new FilterBuilder();
			filterBuilder.SetInterval(statisticInterval);
			filterBuilder.SetPeriodStartDate(GetPeriodStartDate());
			filterBuilder.SetPeriodDuration(DurationOfPeriod);
			return filterBuilder;
		}

		/// <summary>
		/// If the selection holds no non-account category (none selected, or only accounts),
		/// expense categories fall back to all categories not deleted with transactions that are
		/// expense types and not goals. Account UIds always come from the selection: selecting only
		/// account A gives accounts [A] and every remaining expense category.
		/// </summary>
		public FilterBuilder GetFilterBuilderForExpenseStatistics()
		{
			var filterBuilder = GetDefaultFilterBuilderForStatistics();
			IEnumerable<Category> categories = categoryService.Get(FiltersManager.CategoryUIds);

			if (!categories.Any(category => !category.IsAccountType))
			{
				categories = categoryService.GetAll(true, false)
					.Where(category => !category.DeletedWithTransactions)
					.Where(category => category.IsExpenseType && category.CategoryType != CategoryType.Goal);
			}		
			
			// Re-reads the selection because categories may have been replaced by the fallback,
			// and selected accounts must still be kept.
			var accountCategories = categoryService.Get(FiltersManager.CategoryUIds)
				.Where(category => category.IsAccountType);
			
			var expenseCategories = categories
				.Where(category => category.IsExpenseType && category.CategoryType != CategoryType.Goal);
			
			filterBuilder.SetAccountUIds(accountCategories.Select(category => category.Uid));
			filterBuilder.SetExpenseUIds(expenseCategories.Select(category => category.Uid));
			return filterBuilder;
		}	
		
		/// <summary>
		/// Mirrors the expense builder for income types: a selection without non-account categories
		/// falls back to every income category not deleted with transactions, and selected accounts
		/// are kept.
		/// </summary>
		public FilterBuilder GetFilterBuilderForIncomeStatistics()
		{
			var filterBuilder = GetDefaultFilterBuilderForStatistics();
			IEnumerable<Category> categories = categoryService.Get(FiltersManager.CategoryUIds);

			if (!categories.Any(category => !category.IsAccountType))
			{
				categories = categoryService.GetAll(true, false)
					.Where(category => !category.DeletedWithTransactions)
					.Where(category => category.IsIncomeType);
			}
			
			var accountCategories = categoryService.Get(FiltersManager.CategoryUIds)
				.Where(category => category.IsAccountType);
			
			var incomeCategories = categories
				.Where(category => category.IsIncomeType);
			
			filterBuilder.SetAccountUIds(accountCategories.Select(category => category.Uid));
			filterBuilder.SetIncomeUIds(incomeCategories.Select(category => category.Uid));
			return filterBuilder;
		}

		public Filter GetFilterForExpenseCategoryStatistics()
		{	
			var filterBuilder = GetFilterBuilderForExpenseStatistics();
			filterBuilder.SetTagNames(FiltersManager.TagNames);
			return filterBuilder.Build();
		}

		public Filter GetFilterForIncomeCategoryStatistics()
		{	
			var filterBuilder = GetFilterBuilderForIncomeStatistics();
			filterBuilder.SetTagNames(FiltersManager.TagNames);
			return filterBuilder.Build();
		}

		public Filter GetFilterForExpenseTagStatistics()
		{
			var filterBuilder = GetFilterBuilderForExpenseStatistics();
			// An empty tag filter widens tag statistics to every tag name, while category
			// statistics pass the tag filter as given.
			filterBuilder.SetTagNames(FiltersManager.TagNames.Any() ? FiltersManager.TagNames : tagService.GetAllNames());
			return filterBuilder.Build();
		}

		public Filter GetFilterForIncomeTagStatistics()
		{
			var filterBuilder = GetFilterBuilderForIncomeStatistics();
			filterBuilder.SetTagNames(FiltersManager.TagNames.Any() ? FiltersManager.TagNames : tagService.GetAllNames());
			return filterBuilder.Build();
		}

		public Filter GetFilterForCashFlow()
		{
			var filterBuilder = GetDefaultFilterBuilderForStatistics();
			// Cash flow ends at today's date rather than a year ahead; this interval replaces the
			// one set by the default builder.
			var period = FiltersManager.Interval ?? DateInterval.Create(settingsService.PeriodStartsAt, true, dateTimeService.Now.Date, false);
			
			// No selection means all categories from GetAll(false, false), from which goals and
			// accounts are taken.
			var filteredCategories = FiltersManager.CategoryUIds.Any() ? categoryService.Get(FiltersManager.CategoryUIds) : categoryService.GetAll(false, false);
			
			var accountCategories = filteredCategories
				.Where(category => category.IsAccountType);
			
			var goalCategories = filteredCategories
				.Where(category => category.CategoryType == CategoryType.Goal);
			
			filterBuilder.SetGoalUIds(goalCategories.Select(category => category.Uid));
			filterBuilder.SetAccountUIds(accountCategories.Select(category => category.Uid));
			filterBuilder.SetInterval(period);
			return filterBuilder.Build();
		}	
		
		public Filter GetFilterForExpenseAndIncomeStatistics()
		{
			var filterBuilder = GetDefaultFilterBuilderForStatistics();
			// Uses the selection, or all categories not deleted with transactions when nothing is
			// selected.
			var categories = FiltersManager.CategoryUIds.Any() 
				? categoryService.Get(FiltersManager.CategoryUIds)
				: categoryService.GetAll(true, false).Where(category => !category.DeletedWithTransactions);
			var accountCategories = categories
				.Where(category => category.IsAccountType);
			
			var incomeCategories = categories
				.Where(category => category.IsIncomeType);
			
			var expenseCategories = categories.Where(category => category.IsExpenseType && category.CategoryType != CategoryType.Goal);

			// A selection with neither income nor expense categories (only accounts, for example)
			// widens both lists to all live categories, while the account list stays taken from
			// the selection.
			if (!incomeCategories.Any() && !expenseCategories.Any())
			{
				incomeCategories = categoryService.GetAll(true, false)
					.Where(category => !category.DeletedWithTransactions)
					.Where(category => category.IsIncomeType);
			
				expenseCategories = categoryService.GetAll(true, false)
					.Where(category => !category.DeletedWithTransactions)
					.Where(category => category.IsExpenseType && category.CategoryType != CategoryType.Goal);
			}

			filterBuilder.SetAccountUIds(accountCategories.Select(category => category.Uid));
			filterBuilder.SetIncomeUIds(incomeCategories.Select(category => category.Uid));
			filterBuilder.SetExpenseUIds(expenseCategories.Select(category => category.Uid));
			filterBuilder.SetTagNames(FiltersManager.TagNames);
			return filterBuilder.Build();
		}
		
		public FeedFilter GetFeedFilter()
		{
			IEnumerable<string> accountCategoryUIds;
			var filteredCategories = categoryService.Get(FiltersManager.CategoryUIds);

			// A selection with no non-account category falls back to every category not deleted
			// with transactions, with account types ordered first; otherwise the selected UIds are
			// used as given.
			if (!filteredCategories.Any(category => !category.IsAccountType))
			{
				accountCategoryUIds = categoryService
					.GetAll(true, false)
					.Where(category => !category.DeletedWithTransactions)
					.OrderByDescending(category => category.IsAccountType)
					.Select(category => category.Uid);
			}
			else
			{
				accountCategoryUIds = filteredCategories.Select(category => category.Uid);
			}				

			// Takes the selection's account-type categories; with an empty selection this list is
			// empty.
			var goalCategoryUIds = filteredCategories.Where(category => category.IsAccountType).Select(category => category.Uid);
			var tagNames = FiltersManager.TagNames.Any() ? FiltersManager.TagNames : new List<string>();
			// Without a filter interval the feed runs from the configured period start to
			// DateTime.MaxValue.
			var interval = FiltersManager.Interval ?? DateInterval.Create(settingsService.PeriodStartsAt, true, DateTime.MaxValue, false);
			return new FeedFilter(accountCategoryUIds, goalCategoryUIds, tagNames, interval);
		}
		
		/// <summary>
		/// Aligns the configured period start to the boundary of the selected period: Month turns a
		/// start on the 17th into the 1st of that month, Year into the first day of that year; Day
		/// and unlisted types leave it unchanged.
		/// </summary>
		private DateTime GetPeriodStartDate()
		{
			switch (OptionsManager.StatisticPeriodType)
			{
				case StatisticPeriodType.Day:
					return settingsService.PeriodStartsAt;
				case StatisticPeriodType.Week:
					return settingsService.PeriodStartsAt.StartOfWeek();
				case StatisticPeriodType.Month:
					return new DateTime(settingsService.PeriodStartsAt.Year, settingsService.PeriodStartsAt.Month, 1);
				case StatisticPeriodType.Quarter:
					return settingsService.PeriodStartsAt.StartOfQuarter();
				case StatisticPeriodType.Year:
					return new DateTime(settingsService.PeriodStartsAt.Year, 1, 1);
				default:
					return settingsService.PeriodStartsAt;
			}
		}
		
		/// <summary>
		/// Static, so one lock is shared by every controller instance.
		/// </summary>
		private static object lockObject = new object();
	}
}
