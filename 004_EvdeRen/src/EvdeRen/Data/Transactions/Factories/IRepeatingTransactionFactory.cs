/*
 * Turns a RepeatingTransactionModel into the stored RepeatingTransaction entity and normalizes the
 * model's values on the way.
 */
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Data.Transactions.Factories
{
    public interface IRepeatingTransactionFactory
    {
        RepeatingTransaction CreateFrom(RepeatingTransactionModel repeatingModel);
    }

    public class RepeatingTransactionFactory : IRepeatingTransactionFactory
    {
        public RepeatingTransaction CreateFrom(RepeatingTransactionModel repeatingModel)
        {
            // An empty id gets a newly generated uid, and a frequency below 1 (for example 0 or
            // -3) is raised to 1. Null days become an empty array. Timestamp is always set to the
            // current timestamp at creation.
            return new RepeatingTransaction
            {
                Id = string.IsNullOrEmpty(repeatingModel.Id) ? DbHelper.GenerateUid() : repeatingModel.Id,
                Prototype = repeatingModel.Prototype,
                LastRepeatDate = repeatingModel.LastRepeatDate,
                RepeatUntil = repeatingModel.RepeatUntil,
                Frequency = repeatingModel.Frequency < 1 ? 1 : repeatingModel.Frequency,
                Period = repeatingModel.Period,
                RepeatingDays = repeatingModel.RepeatingDays ?? new System.DayOfWeek[0],
                Deleted = repeatingModel.Deleted,
                Timestamp = DbHelper.CurrentTimestamp
            };
        }
    }
}
