/*
 * Caches expense colours per category UId and fills misses from the category UI controller. One
 * lock guards the dictionary, so lookups and fills may run on different threads.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid.Helpers
{
    public class ExpenseColorCache : IExpenseColorCache
    {
        private readonly ICategoryUiController _categoryUiController;
        private readonly Dictionary<string, ExpenseColor> _cache = new Dictionary<string, ExpenseColor>();
        private readonly object _lock = new object();

        public ExpenseColorCache(ICategoryUiController categoryUiController)
        {
            _categoryUiController = categoryUiController;
        }

        public void PrepareCache(IEnumerable<string> categoryUIds)
        {
            var uids = categoryUIds.ToList();
            var colors = _categoryUiController.ColorForExpense(uids);
            lock (_lock)
            {
                foreach (var pair in colors)
                {
                    _cache[pair.Key] = pair.Value;
                }
            }
        }

        /// <summary>
        /// Null UIds get the default colour. On a miss, the controller is queried outside the lock,
        /// so two threads may fetch the same UId, and the later write overwrites the earlier one.
        /// If the controller returns no colour for the UId, the default is returned and nothing is
        /// cached, so the next call queries again.
        /// </summary>
        public ExpenseColor GetValue(string categoryUId)
        {
            if (categoryUId == null)
            {
                return ExpenseColor.Default;
            }

            lock (_lock)
            {
                if (_cache.TryGetValue(categoryUId, out var color))
                {
                    return color;
                }
            }

            PrepareCache(new[] { categoryUId });
            lock (_lock)
            {
                return _cache.TryGetValue(categoryUId, out var color) ? color : ExpenseColor.Default;
            }
        }

        public int Count()
        {
            lock (_lock)
            {
                return _cache.Count;
            }
        }
    }
}
