/*
 * Contract for building Transaction objects in five ways: brand new, as a replacement for an
 * existing record, as a copy of a prototype, as the restoration of a deleted transaction, and as
 * an occurrence of a recurring transaction.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Data.Transactions.Factories
{
    public interface ITransactionFactory
    {
        Transaction Create(string sourceUid, string destinationUid, decimal sourceAmount, decimal destinationAmount,
            decimal defaultAmount, DateTime date, TransactionType type, string debtorCreditor, DateTime debtDeadline,
            string note, IEnumerable<string> tagUids);

        /// <summary>
        /// Unlike Create, this takes the existing uid, creation timestamp, completion state,
        /// counter and repeating parent, so the result can overwrite the stored record.
        /// </summary>
        Transaction CreateForUpdate(string uid, string sourceUid, string destinationUid, TransactionType type,
            decimal srcAmount, decimal dstAmount, decimal defaultAmount, DateTime date, string debtorCreditor,
            DateTime debtDeadline, DateTime debtPaymentDate, string note, IEnumerable<string> tagUids,
            long createdTimestamp, bool isComplete, int counter, string repeatingParentId);

        Transaction CreateBasedOn(Transaction prototype);
        Transaction CreateRestored(Transaction deletedTransaction);
        /// <summary>
        /// The caller supplies both the timestamp and the already joined tag line.
        /// </summary>
        Transaction CreateFromRecurring(RecurringTransaction recurring, decimal amount, DateTime date, long timestamp, string tagLine);
    }
}
