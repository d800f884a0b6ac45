/*
 * Supplies the statistics card figures for spending categories: the periodized budget limit first
 * and the amount spent second, each with a lowercase label and its own colour. Both amounts are
 * read straight from the category, with no service lookup.
 */
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using System;

namespace Logic.Feed
{
	public class ExpensePeriodStatisticsCardDisplayHelper : IPeriodStatisticsCardDisplayHelper
	{
		public bool AppropriateFor(CategoryType type)
		{
			return type == CategoryType.Spend;
		}

		public string GetFirstTitle()
		{
			return Text.Current.Budget.ToLower();
		}

		public Color GetFirstColor()
		{
			return new Color(242, 181, 216);
		}

		public decimal GetFirstAmount(Category category)
		{
			return category.PeriodizedLimitAmount;
		}

		public string GetSecondTitle()
		{
			return Text.Current.Spent.ToLower();
		}

		public Color GetSecondColor()
		{
			return new Color(143, 143, 193);
		}

		public decimal GetSecondAmount(Category category)
		{
			return category.Amount;
		}
	}
}
