/*
 * Supplies the two labelled figures that a period statistics card shows for daily and mandatory
 * categories. The first is the amount spent from the account in the current budgeting period; the
 * second is the category's available amount. Each figure has its own lowercase label and colour.
 * The spent figure is summed from the transactions the transaction service returns for a window
 * that the settings' period duration and start select.
 */
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using System;
using System.Linq;
using CategoryType = Evderen.Services.CommonLogic.Enums.CategoryType;

namespace Logic.Feed
{
	public class AccountPeriodStatisticsCardDisplayHelper : IPeriodStatisticsCardDisplayHelper
	{
		private readonly IBudgetingPeriodService _budgetingPeriodsService;
		private readonly ITransactionService transactionService;
		private readonly ISettingsService settingsService;

		public AccountPeriodStatisticsCardDisplayHelper(IBudgetingPeriodService budgetingPeriodsService, ITransactionService transactionService, ISettingsService settingsService)
		{
			this.settingsService = settingsService;
			this.transactionService = transactionService;
			_budgetingPeriodsService = budgetingPeriodsService;
		}

		public bool AppropriateFor(CategoryType type)
		{
			return type == CategoryType.Daily ||
			       type == CategoryType.Mandatory;
		}

		public string GetFirstTitle()
		{
			return Text.Current.Spent.ToLower();
		}

		public Color GetFirstColor()
		{
			return new Color(143, 143, 193);
		}

		public decimal GetFirstAmount(Category category)
		{
			return GetAccountSpentValue(category.Uid);
		}

		public string GetSecondTitle()
		{
			return Text.Current.Available.ToLower();
		}

		public Color GetSecondColor()
		{
			return new Color(104, 171, 217);
		}

		public decimal GetSecondAmount(Category category)
		{
			return category.Amount;
		}

		private decimal GetAccountSpentValue(string categoryUid)
		{
			// The period is looked up from the settings on every call, so a settings change
			// applies at once. The window ends at midnight starting tomorrow, so transactions
			// dated later today still count, and an empty result sums to zero.
			var start = _budgetingPeriodsService.GetCurrentPeriod(settingsService.DurationOfPeriod, settingsService.PeriodStartsAt).StartDateInclude;
			return transactionService.GetForPeriodAccountSpendings(start, DateTime.Now.AddDays(1).Date, categoryUid).Sum(transaction => transaction.SourceAmount);
		}
	}
}
