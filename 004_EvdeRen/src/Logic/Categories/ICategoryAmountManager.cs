/*
 * Adjusts category amounts in two cases. A transaction is given by date ticks, source and
 * destination uids and both amounts. A deleted category comes together with the transactions
 * removed along with it.
 */
using System.Collections.Generic;
using EvdeRen.Data;

namespace Logic.Categories
{
    public interface ICategoryAmountManager
    {
        void UpdateCategoriesForTransaction(long dateTicks, string sourceUid, string destinationUid,
            decimal srcAmount, decimal dstAmount);

        void UpdateDeletedCategories(Category deletedCategory, IList<Transaction> transactionsToDelete);
    }
}
