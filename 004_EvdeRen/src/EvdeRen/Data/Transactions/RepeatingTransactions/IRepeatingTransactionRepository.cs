/*
 * Storage contract for repeating-transaction schedules, plus a converter that turns a stored
 * schedule back into the editing model. Together with RepeatingTransactionFactory, the converter
 * gives a round trip between RepeatingTransactionModel and RepeatingTransaction.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Data.Transactions.RepeatingTransactions
{
    public interface IRepeatingTransactionRepository
    {
        RepeatingTransaction Get(string id);
        IEnumerable<RepeatingTransaction> GetAllExcludeDeleted();
        IEnumerable<RepeatingTransaction> GetRepeatingFor(DateTime nowDate);
        IEnumerable<RepeatingTransaction> GetRepeatingForCategory(string categoryUid);
        IEnumerable<RepeatingTransaction> GetUpdates(long localSyncTimestamp);
        void Insert(RepeatingTransaction repeating);
        void Update(RepeatingTransaction repeatingTransaction);
        void Clear();
    }

    public interface IRepeatingModelConverter
    {
        RepeatingTransactionModel Convert(RepeatingTransaction t);
    }

    public class RepeatingModelConverter : IRepeatingModelConverter
    {
        public RepeatingTransactionModel Convert(RepeatingTransaction t)
        {
            // Reading t.Prototype and t.RepeatingDays deserializes and caches them, and the model
            // receives those same instances. Changing the model's prototype in place therefore
            // also changes what the entity's TransactionJson getter serializes.
            // RepeatPastTransaction is left false.
            return new RepeatingTransactionModel
            {
                Id = t.Id,
                Prototype = t.Prototype,
                LastRepeatDate = t.LastRepeatDate,
                RepeatUntil = t.RepeatUntil,
                Frequency = t.Frequency,
                Period = t.Period,
                RepeatingDays = t.RepeatingDays,
                Deleted = t.Deleted
            };
        }
    }
}
