/*
 * Treats two transactions as equal when their Uid values are equal, and hashes by Uid to match.
 */
using System.Collections.Generic;
using EvdeRen.Data;

namespace Logic.CashFlow
{
	public class TransactionUniqueComparer : IEqualityComparer<Transaction>
	{

		public bool Equals(Transaction x, Transaction y)
		{
			return x.Uid.Equals(y.Uid);
		}

		public int GetHashCode(Transaction trans)
		{
			return trans.Uid.GetHashCode();
		}
	}
}
