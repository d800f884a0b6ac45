/*
 * Holds one amount of a statistic for one date interval, tagged with its statistic's uid; all
 * values are fixed at construction.
 */
using Evderen.Services.CommonLogic.Common;

namespace Logic.Statistics
{
	/// <summary>
	/// Represent an amount at a point.
	/// </summary>
	public class StatisticValue
	{
		public string StatisticUid { get; private set; }

		public decimal Amount { get; private set; }

		public DateInterval Period { get; private set; }

		public StatisticValue(string uid, decimal amount, DateInterval period)
		{
			StatisticUid = uid;
			Amount = amount;
			Period = period;
		}
	}
}
