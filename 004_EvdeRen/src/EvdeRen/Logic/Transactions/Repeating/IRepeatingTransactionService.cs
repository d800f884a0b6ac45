/*
 * Manages repeating transactions. Reads and edits work on RepeatingTransactionModel, while Create,
 * Insert and Update deal with RepeatingTransaction entities. RepeatTransactions takes no
 * arguments, and Stop takes a repeating parent id.
 */
using System.Collections.Generic;
using EvdeRen.Data.Transactions;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Logic.Transactions.Repeating
{
    public interface IRepeatingTransactionService
    {
        RepeatingTransactionModel Get(string id);

        List<RepeatingTransactionModel> GetAll();

        RepeatingTransaction Create(RepeatingTransactionModel repeatingModel);

        void Insert(RepeatingTransaction repeating);

        /// <summary>
        /// Takes a model and returns the resulting RepeatingTransaction entity.
        /// </summary>
        RepeatingTransaction Update(RepeatingTransactionModel model);

        void DeleteForCategory(string categoryUid);

        void RepeatTransactions();

        void Stop(string repeatingParentId);

        /// <summary>
        /// Given a first date and a model, returns the number of past transactions as an int.
        /// </summary>
        int CalculatePastTransactions(System.DateTime firstDate, RepeatingTransactionModel repeatingModel);
    }
}
