/*
 * One transaction history row in the feed, flagged when it opens or closes its day's group.
 */
using System;
using EvdeRen.Data;

namespace Logic.Feed.Cards
{
	public class TransactionCard : ICard
	{
		public DateTime Date { get; set; }

		public TransactionHistory History { get; set; }

        public bool FirstTransaction { get; set; }
        public bool LastTransaction { get; set; }
	}
}
