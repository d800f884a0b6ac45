/*
 * Implements ITransactionFactory. Create builds every new transaction from parameters.
 * CreateForUpdate starts from Create and then restores the identity fields of the record it
 * replaces. CreateBasedOn copies a prototype through Copy and gives it a new identity, and
 * CreateRestored builds on CreateBasedOn.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeRen.Data.Transactions.Factories
{
    public class TransactionFactory : ITransactionFactory
    {
        public Transaction Create(string sourceUid, string destinationUid, decimal sourceAmount, decimal destinationAmount,
            decimal defaultAmount, DateTime date, TransactionType type, string debtorCreditor, DateTime debtDeadline,
            string note, IEnumerable<string> tagUids)
        {
            // The current timestamp is read once, so CreatedTimestamp and Timestamp of a new
            // transaction are equal.
            var timestamp = DbHelper.CurrentTimestamp;
            // DestinationUid and DestinationUidVer2 get the same value. IsComplete is true when
            // the date is on or before today's local date, so a transaction dated tomorrow starts
            // incomplete, while one dated today at 23:00 is complete.
            var transaction = new Transaction
            {
                Uid = DbHelper.GenerateUid(),
                SourceUid = sourceUid,
                DestinationUid = destinationUid,
                DestinationUidVer2 = destinationUid,
                SourceAmount = sourceAmount,
                DestinationAmount = destinationAmount,
                DefaultAmount = defaultAmount,
                Date = date,
                TransactionType = type,
                DebtorCreditor = debtorCreditor,
                DebtDeadLine = debtDeadline,
                Note = note,
                CreatedTimestamp = timestamp,
                Timestamp = timestamp,
                IsComplete = date.Date <= DateTime.Now.Date
            };
            // Tags are set through SetTagUids, so null tags give an empty TagLine and duplicates
            // are dropped.
            transaction.SetTagUids(tagUids);
            return transaction;
        }

        public Transaction CreateForUpdate(string uid, string sourceUid, string destinationUid, TransactionType type,
            decimal srcAmount, decimal dstAmount, decimal defaultAmount, DateTime date, string debtorCreditor,
            DateTime debtDeadline, DateTime debtPaymentDate, string note, IEnumerable<string> tagUids,
            long createdTimestamp, bool isComplete, int counter, string repeatingParentId)
        {
            // The uid generated inside Create is replaced next. Timestamp keeps the fresh value
            // from Create, while CreatedTimestamp and IsComplete are overwritten with the caller's
            // values.
            var transaction = Create(sourceUid, destinationUid, srcAmount, dstAmount, defaultAmount, date, type,
                debtorCreditor, debtDeadline, note, tagUids);
            transaction.Uid = uid;
            transaction.DebtPaymentDate = debtPaymentDate;
            transaction.CreatedTimestamp = createdTimestamp;
            transaction.IsComplete = isComplete;
            transaction.Counter = counter;
            transaction.RepeatingParentId = repeatingParentId;
            return transaction;
        }

        // A new transaction (own uid, now as its timestamps) with the prototype's content.
        public Transaction CreateBasedOn(Transaction prototype)
        {
            var timestamp = DbHelper.CurrentTimestamp;
            // Copy gives the new transaction its own debt-payment list, so editing it does not
            // change the prototype's list.
            var transaction = Copy(prototype);
            transaction.Uid = DbHelper.GenerateUid();
            transaction.CreatedTimestamp = timestamp;
            transaction.Timestamp = timestamp;
            // A copy of a deleted transaction is live again and is detached from its recurring
            // transaction. Other fields, including RepeatingParentId, come over from the
            // prototype.
            transaction.Deleted = false;
            transaction.RecurringTransactionUid = null;
            return transaction;
        }

        public Transaction CreateRestored(Transaction deletedTransaction)
        {
            var transaction = CreateBasedOn(deletedTransaction);
            transaction.RepeatingParentId = deletedTransaction.RepeatingParentId;
            // The restored transaction starts with no debt-payment links, even though Copy carried
            // the old ones over.
            transaction.DebtPaymentTransactionIds = new List<string>();
            return transaction;
        }

        public Transaction CreateFromRecurring(RecurringTransaction recurring, decimal amount, DateTime date, long timestamp, string tagLine)
        {
            // Fields not set here keep their defaults: TransactionType is Income (0), Deleted is
            // false, and Note and the debt fields are empty. DefaultAmount comes from the amount
            // argument, while the source and destination amounts come from the recurring
            // transaction.
            return new Transaction
            {
                Uid = DbHelper.GenerateUid(),
                SourceUid = recurring.SourceUid,
                DestinationUid = recurring.DestinationUid,
                DestinationUidVer2 = recurring.DestinationUid,
                SourceAmount = recurring.SourceAmount,
                DestinationAmount = recurring.DestinationAmount,
                DefaultAmount = amount,
                Date = date,
                TagLine = tagLine,
                CreatedTimestamp = timestamp,
                Timestamp = timestamp,
                IsComplete = date.Date <= DateTime.Now.Date
            };
        }

        private static Transaction Copy(Transaction source)
        {
            var copy = source.Clone();
            // The list is copied by hand because Clone is shallow. A null list on the source
            // becomes an empty one.
            copy.DebtPaymentTransactionIds = source.DebtPaymentTransactionIds?.ToList() ?? new List<string>();
            return copy;
        }
    }
}
