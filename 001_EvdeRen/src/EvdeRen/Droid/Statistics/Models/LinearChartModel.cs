/*
 * Plain holders for one chart line: a color and its points. Each point is an amount for a period,
 * with a label formatted in advance.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using EvdeRen.Data.Common;

namespace EvdeRen.Droid.Statistics.Models
{
	public class LinearChartModel
	{
		public Color color { get; set; }
		public IEnumerable<LinearChartValue> Values { get; set; }
	}

	public class LinearChartValue
	{
		/// <summary>
		/// These properties are set once by the constructor and are read-only from outside.
		/// </summary>
		public decimal Amount { get; private set; }
		public DateInterval Period { get; private set; }

		public string PeriodName { get; private set; }

		public LinearChartValue(decimal amount, DateInterval period, string periodName)
		{
			Amount = amount;
			Period = period;
			PeriodName = periodName;
		}
	}
}
