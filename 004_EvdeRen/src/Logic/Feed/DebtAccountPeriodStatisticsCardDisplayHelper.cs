/*
 * Supplies the two figures that a period statistics card shows for debt categories: the borrowed
 * amount and the lent amount, each with its own label and colour. Both come from the debt service
 * and are shown as absolute values. Both cover the span from the settings' period start to the
 * start of tomorrow.
 */
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using System;

namespace Logic.Feed
{
	public class DebtAccountPeriodStatisticsCardDisplayHelper : IPeriodStatisticsCardDisplayHelper
	{
		private readonly ISettingsService _settingsService;
		private readonly IDebtService _debtTransactionService;

		public DebtAccountPeriodStatisticsCardDisplayHelper(ISettingsService settingsService,
			IDebtService debtTransactionService)
		{
			_settingsService = settingsService;
			_debtTransactionService = debtTransactionService;
		}

		public bool AppropriateFor(CategoryType type)
		{
			return type == CategoryType.Debt;
		}

		public string GetFirstTitle()
		{
			return Text.Current.Borrowed.ToLower();
		}

		public Color GetFirstColor()
		{
			return new Color(143, 143, 193);
		}

		public decimal GetFirstAmount(Category category)
		{
			// Math.Abs turns a negative total into a positive display figure. The window starts at
			// the settings' PeriodStartsAt value as given, unlike the account helper, which
			// derives the current period's start through the budgeting period service.
			return Math.Abs(GetCurrentDebtAccountSpendings(category.Uid, _settingsService.PeriodStartsAt, DateTime.Now.AddDays(1).Date));
		}

		public string GetSecondTitle()
		{
			return Text.Current.Lended.ToLower();
		}

		public Color GetSecondColor()
		{
			return new Color(104, 171, 217);
		}

		public decimal GetSecondAmount(Category category)
		{
			return Math.Abs(GetCurrentDebtAccountIncomes(category.Uid, _settingsService.PeriodStartsAt, DateTime.Now.AddDays(1).Date));
		}

		/// <summary>
		/// This method is public, unlike its income counterpart, so callers can ask for borrowed
		/// totals over any range; the result keeps whatever sign the debt service gives it.
		/// </summary>
		public decimal GetCurrentDebtAccountSpendings(string categoryUid, DateTime startDateInclude, DateTime endDateInclude)
		{
			var borrowedSpentValue = _debtTransactionService.GetForPeriodAccountSpendings(startDateInclude, endDateInclude, categoryUid);

			return borrowedSpentValue;
		}

		private decimal GetCurrentDebtAccountIncomes(string categoryUid, DateTime startDateInclude, DateTime endDateInclude)
		{
			var lendedReceiveValue = _debtTransactionService.GetForPeriodAccountIncomes(startDateInclude, endDateInclude, categoryUid);

			return lendedReceiveValue;
		}
	}
}
