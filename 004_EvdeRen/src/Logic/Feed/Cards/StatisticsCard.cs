using System;

namespace Logic.Feed.Cards
{
	/// <summary>
	/// Card with budget statistics for period
	/// </summary>
	public class StatisticsCard : ICard
	{
		/// <summary>
		/// Date is the only data this card carries.
		/// </summary>
		public DateTime Date { get; set; }
	}
}
