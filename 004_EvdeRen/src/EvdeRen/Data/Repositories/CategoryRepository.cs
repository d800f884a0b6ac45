/*
 * Category storage that records the Order each handed-out Category instance had. UpdateOrders can
 * then write back only the orders a caller has changed on those instances. Get, GetAll and
 * GetAllExcludeDeleted register their results through Remember, while GetUpdates and Exists do
 * not, so order edits made on their categories are not saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EvdeRen.Data.Repositories
{
    public class CategoryRepository : SqliteRepository<Category>, ICategoryRepository
    {
        // Categories handed out with the order they had then: UpdateOrders stores the orders changed on them since.
        private readonly ConditionalWeakTable<Category, StrongBox<int>> handedOutOrders = new ConditionalWeakTable<Category, StrongBox<int>>();
        /// <summary>
        /// Weak references to the instances the table is keyed on, walked by UpdateOrders;
        /// collected ones are pruned there and in Remember.
        /// </summary>
        private readonly List<WeakReference<Category>> handedOut = new List<WeakReference<Category>>();

        public CategoryRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public bool Exists(string entryUid)
        {
            return Find(entryUid) != null;
        }

        public Category Get(string uid)
        {
            var category = Find(uid);
            if (category != null)
            {
                Remember(new List<Category> { category });
            }
            return category;
        }

        public IList<Category> GetAll()
        {
            return Remember(Table.OrderBy(c => c.Order).ToList());
        }

        public IList<Category> GetAllExcludeDeleted()
        {
            return Remember(Table.Where(c => !c.Deleted).OrderBy(c => c.Order).ToList());
        }

        public IEnumerable<Category> GetUpdates(long localSyncTimestamp)
        {
            return Table.Where(c => c.Timestamp > localSyncTimestamp).ToList();
        }

        public void UpdateOrders()
        {
            var changed = new List<Category>();
            lock (handedOut)
            {
                handedOut.RemoveAll(reference => !reference.TryGetTarget(out _));
                foreach (var reference in handedOut)
                {
                    // Example: GetAll gives A with Order 1 and B with Order 2, and the caller
                    // swaps them. Both now differ, so both are written and their baselines become
                    // 2 and 1; a second call writes nothing. An instance listed twice is written
                    // once, because its baseline already matches on the second visit.
                    if (reference.TryGetTarget(out var category) && handedOutOrders.TryGetValue(category, out var order)
                        && order.Value != category.Order)
                    {
                        order.Value = category.Order;
                        changed.Add(category);
                    }
                }
            }
            // The writes run outside the lock, in one transaction, and stamp a fresh Timestamp
            // along with the order.
            dbManager.BeginTransaction();
            foreach (var category in changed)
            {
                Db.Execute("UPDATE [Category] SET [Order] = ?, Timestamp = ? WHERE Uid = ?", category.Order, DbHelper.CurrentTimestamp, category.Uid);
            }
            dbManager.CommitTransaction();
        }

        private List<Category> Remember(List<Category> categories)
        {
            lock (handedOut)
            {
                // Above 4096 entries the list is pruned of collected instances before it grows;
                // AddOrUpdate resets the baseline when the same instance is handed out again.
                if (handedOut.Count > 4096)
                {
                    handedOut.RemoveAll(reference => !reference.TryGetTarget(out _));
                }
                foreach (var category in categories)
                {
                    handedOutOrders.AddOrUpdate(category, new StrongBox<int>(category.Order));
                    handedOut.Add(new WeakReference<Category>(category));
                }
            }
            return categories;
        }
    }
}
