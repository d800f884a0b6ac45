/*
 * Repeating transaction storage with listings for what is due, what involves a category and what
 * changed since a sync timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Data.Repositories
{
    public class RepeatingTransactionRepository : SqliteRepository<RepeatingTransaction>, IRepeatingTransactionRepository
    {
        public RepeatingTransactionRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public RepeatingTransaction Get(string id)
        {
            return Find(id);
        }

        public IEnumerable<RepeatingTransaction> GetAllExcludeDeleted()
        {
            return Table.Where(r => !r.Deleted).ToList();
        }

        public IEnumerable<RepeatingTransaction> GetRepeatingFor(DateTime nowDate)
        {
            // A row is due when it is not deleted and was last repeated on or before nowDate.
            return Table.Where(r => !r.Deleted && r.LastRepeatDate <= nowDate).ToList();
        }

        public IEnumerable<RepeatingTransaction> GetRepeatingForCategory(string categoryUid)
        {
            // Loads every non-deleted row and filters in memory on the prototype; rows without a
            // prototype never match, and the category may be on either side.
            return GetAllExcludeDeleted()
                .Where(r => r.Prototype != null && (r.Prototype.SourceUid == categoryUid
                                                    || TransactionRepository.Destination(r.Prototype) == categoryUid))
                .ToList();
        }

        public IEnumerable<RepeatingTransaction> GetUpdates(long localSyncTimestamp)
        {
            // Deleted rows are included.
            return Table.Where(r => r.Timestamp > localSyncTimestamp).ToList();
        }
    }
}
