/*
 * Holds the current statistics display options (period, statistic type, chart type, additional
 * statistic and a detailed flag) and signals through two callbacks when a change needs the
 * statistics or the feed reloaded. Setting the statistic type rewrites the chart type and
 * additional statistic and then fires both callbacks, feed first. Setting the chart type forces
 * the additional statistic before the statistics callback fires. The period and detailed setters
 * fire only the statistics callback. UpdateByCategory sets the fields directly, so its callbacks
 * fire once at its end.
 */
using System;
using System.Linq;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;
using Data.Statistics;
using Logic.Extensions;

namespace Logic.Statistics
{
	public class StatisticOptionsManager : IStatisticOptionsManager
	{
		/// <summary>
		/// Both callbacks start as empty delegates, so setters and Reset can invoke them without a
		/// null check before an owner replaces them.
		/// </summary>
		public Action ShouldReloadStatistics { get; set; } = () => { };
		public Action ShouldReloadFeed { get; set; } = () => { };
		private StatisticPeriodType statisticPeriodType;
		private StatisticType statisticType;
		private ChartType chartType;
		private AdditionalStatisticType additionalStatisticType;
		private bool detailed;
		
		public StatisticOptionsManager()
		{
			// Silent reset, so no callback runs during construction.
			Reset(true);
		}
		
		/// <summary>
		/// Restores every option to its default; when silent is false it then fires the statistics
		/// callback and then the feed callback.
		/// </summary>
		public void Reset(bool silent)
		{
			statisticPeriodType = StatisticPeriodType.Default;
			statisticType = StatisticType.Sum;
			chartType = ChartType.ExpenseTags;
			additionalStatisticType = AdditionalStatisticType.None;
			detailed = false;
			
			if (!silent)
			{
				ShouldReloadStatistics();
				ShouldReloadFeed();
			}
		}

		public bool Detailed
		{
			get
			{
				// Sum and NetIncome always report detailed, whatever the stored flag holds: stored
				// false with Sum gives true. The setter stores the flag and reloads statistics
				// even when the reported value does not change.
				return detailed || StatisticType == StatisticType.Sum || StatisticType == StatisticType.NetIncome;
			}
			set
			{
				detailed = value;
				ShouldReloadStatistics();
			} 
		}
		
		public ChartType ChartType
		{
			get => chartType;
			set
			{
				chartType = value;
				// The additional statistic is adjusted before the reload fires, so the reload sees
				// the adjusted value; for an unlisted chart type the adjustment throws after
				// chartType has already been stored.
				UpdateOptionsAfterChartTypeChanged();
				ShouldReloadStatistics();
			}
		}

		public AdditionalStatisticType AdditionalStatisticType
		{
			get => additionalStatisticType;
			// Writes the field without firing any callback, so this change alone triggers no
			// reload.
			set => additionalStatisticType = value;
		}

		public StatisticPeriodType StatisticPeriodType
		{
			get { return statisticPeriodType; }
			set
			{
				statisticPeriodType = value;
				ShouldReloadStatistics();
			}
		}

		public StatisticType StatisticType
		{
			get { return statisticType; }
			set
			{
				statisticType = value;
				// The field is stored first because the update switches on it; the feed callback
				// then fires before the statistics callback.
				UpdateOptionsAfterStatisticTypeChanged();
				ShouldReloadFeed();
				ShouldReloadStatistics();
			}
		}
		
		public bool PieChartAvalible
		{
			// True only for Expense and Income.
			get { return StatisticType == StatisticType.Expense || StatisticType == StatisticType.Income; }
		}

		/// <summary>
		/// Every listed type resets chartType to ExpenseTags; the additional statistic becomes None
		/// for Sum, Expense and Income and Average for the rest. An unlisted value throws after
		/// statisticType was already stored. Fields are written directly, so no callback fires
		/// here.
		/// </summary>
		private void UpdateOptionsAfterStatisticTypeChanged()
		{
			switch (statisticType)
			{
				case StatisticType.Sum:
					additionalStatisticType = AdditionalStatisticType.None;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.NetIncome:
					additionalStatisticType = AdditionalStatisticType.Average;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.Expense:
					additionalStatisticType = AdditionalStatisticType.None;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.ExpenseTags:
					additionalStatisticType = AdditionalStatisticType.Average;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.Income:
					additionalStatisticType = AdditionalStatisticType.None;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.IncomeTags:
					additionalStatisticType = AdditionalStatisticType.Average;
					chartType = ChartType.ExpenseTags;
					break;
				case StatisticType.CashFlow:
					additionalStatisticType = AdditionalStatisticType.Average;
					chartType = ChartType.ExpenseTags;
					break;
				default:
					throw new Exception("Wrong type");
			}
		}

		private void UpdateOptionsAfterChartTypeChanged()
		{
			switch (chartType)
			{
				case ChartType.ExpenseTags:
					additionalStatisticType = AdditionalStatisticType.Total;
					break;
				case ChartType.Categories:
					additionalStatisticType = AdditionalStatisticType.Total;
					break;
				default:
					throw new Exception("Wrong type");
			}
		}
		
		/// <summary>
		/// Keeps chartType within the list from the AvailableChartTypes extension, falling back to
		/// its first entry; First throws if that list is empty.
		/// </summary>
		private void SetAvailableChartType()
		{
			var availableChartTypes = StatisticType.AvailableChartTypes();
			if (!availableChartTypes.Contains(ChartType))
			{
				chartType = availableChartTypes.First();
			}
		}
		
		/// <summary>
		/// Same rule for the additional statistic: an unavailable value is replaced by the first
		/// available one, and an empty list makes First throw.
		/// </summary>
		private void SetAvailableAdditionalStatisticType()
		{
			var availableAdditionalStatistic = StatisticType.AvailableAdditionalStatistic();
			if (!availableAdditionalStatistic.Contains(AdditionalStatisticType))
			{
				additionalStatisticType = availableAdditionalStatistic.First();
			}
		}

		/// <summary>
		/// Goal sets CashFlow, income sets Income, expense sets Expense; the account check runs
		/// separately afterwards, so an account-type category ends on CashFlow even if an earlier
		/// branch matched. Each branch reapplies ExpenseTags after the update, then feed and
		/// statistics reload once each.
		/// </summary>
		public void UpdateByCategory(Category category)
		{
			if (category.CategoryType == CategoryType.Goal)
			{
				statisticType = StatisticType.CashFlow;
				UpdateOptionsAfterStatisticTypeChanged();
				chartType = ChartType.ExpenseTags;
			}
			else if (category.IsIncomeType)
			{
				statisticType = StatisticType.Income;
				UpdateOptionsAfterStatisticTypeChanged();
				chartType = ChartType.ExpenseTags;
			}
			else if (category.IsExpenseType)
			{
				statisticType = StatisticType.Expense;
				UpdateOptionsAfterStatisticTypeChanged();
				chartType = ChartType.ExpenseTags;	
			}
			
			if (category.IsAccountType)
			{
				statisticType = StatisticType.CashFlow;
				UpdateOptionsAfterStatisticTypeChanged();
				chartType = ChartType.ExpenseTags;
			}
			
			ShouldReloadFeed();
			ShouldReloadStatistics();
		}
	}
}
