using System;
using System.Collections.Generic;
using EvdeRen.Data;

namespace Logic.Feed.Cards
{
	/// <summary>
	/// Card with list of transactions for one date
	/// </summary>
	public class TransactionsCard : ICard
	{
		public DateTime Date { get; set; }
		/// <summary>
		/// FeedService reads the first entry of this list by index, so the list must hold at least
		/// one history.
		/// </summary>
		public IList<TransactionHistory> HistoryList { get; set; }

		public decimal Change { get; set; }
		public string FormattedChange { get; set; }
		public bool BalanceHidden { get; set; }
		public bool HasIncompleteTransactions { get; set; }
	}
}
