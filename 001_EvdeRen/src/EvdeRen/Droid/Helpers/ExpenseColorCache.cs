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

        public ExpenseColor GetValue(string categoryUId)
        {
            lock (_lock)
            {
                if (categoryUId != null && _cache.TryGetValue(categoryUId, out var color))
                {
                    return color;
                }
            }

            var colors = _categoryUiController.ColorForExpense(categoryUId);
            lock (_lock)
            {
                foreach (var pair in colors)
                {
                    _cache[pair.Key] = pair.Value;
                }
                return categoryUId != null && _cache.TryGetValue(categoryUId, out var color) ? color : ExpenseColor.Default;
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
