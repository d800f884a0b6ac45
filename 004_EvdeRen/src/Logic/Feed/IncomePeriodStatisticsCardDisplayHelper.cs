/*
 * Supplies the statistics card figures for income categories: the periodized limit as the budget
 * and the category amount as received, each with a lowercase label and its own colour. Both
 * amounts are read directly from the category, so the card shows whatever values the category
 * already holds.
 */
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using System;
using CategoryType = Evderen.Services.CommonLogic.Enums.CategoryType;

namespace Logic.Feed
{
	public class IncomePeriodStatisticsCardDisplayHelper : IPeriodStatisticsCardDisplayHelper
	{
		public bool AppropriateFor(CategoryType type)
		{
			return type == CategoryType.Income;
		}

		public string GetFirstTitle()
		{
			return Text.Current.Budget.ToLower();
		}

		public Color GetFirstColor()
		{
			return new Color(225, 160, 204);
		}

		public decimal GetFirstAmount(Category category)
		{
			return category.PeriodizedLimitAmount;
		}

		public string GetSecondTitle()
		{
			return Text.Current.Received.ToLower();
		}

		public Color GetSecondColor()
		{
			return new Color(104, 171, 217);
		}

		public decimal GetSecondAmount(Category category)
		{
			return category.Amount;
		}
	}
}
