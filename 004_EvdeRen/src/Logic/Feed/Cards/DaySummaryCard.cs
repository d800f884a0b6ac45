/*
 * Feed card closing one day: its net change, that change preformatted, and balance and
 * completeness flags.
 */
using System;

namespace Logic.Feed.Cards
{
	public class DaySummaryCard : ICard
	{
		public DateTime Date { get; set; }

		public decimal Change { get; set; }
		public string FormattedChange { get; set; }
		public bool BalanceHidden { get; set; }
		public bool HasIncompleteTransactions { get; set; }
	}
}
