/*
 * Category storage contract: lookups, full and non-deleted listings, rows changed since a sync
 * timestamp, writes, saving changed orders, and clearing.
 */
using System.Collections.Generic;

namespace EvdeRen.Data
{
    public interface ICategoryRepository
    {
        bool Exists(string entryUid);
        Category Get(string uid);
        IList<Category> GetAll();
        IList<Category> GetAllExcludeDeleted();
        IEnumerable<Category> GetUpdates(long localSyncTimestamp);
        void Insert(Category entry);
        void Update(Category category);
        void UpdateOrders();
        void Clear();
    }
}
