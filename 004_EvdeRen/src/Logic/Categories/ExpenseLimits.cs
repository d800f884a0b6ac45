/*
 * Enforces the free quota of 10 on top-level expense categories. Every check reads the current
 * top-level expense categories from the category service, so nothing is cached between calls. A
 * licence lifts the limit on adding. The other methods compare the number of categories marked
 * Free against the quota to find the remaining free slots and the categories to block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public class ExpenseLimits : ICategoryLimits
    {
        public int MaxPosibleFreeCategoriesCount
        {
            get { return _maxPosibleFreeExpenseCount; }
        }

        static readonly int _maxPosibleFreeExpenseCount = 10;
        private readonly ICategoryService _categoryService;
        private readonly EvdeRen.Logic.License.ILicenseManager _licenseManager;

        public ExpenseLimits(ICategoryService categoryService, EvdeRen.Logic.License.ILicenseManager licenseManager)
        {
            this._categoryService = categoryService;
            this._licenseManager = licenseManager;
        }

        public bool AppropriateFor(CategoryType type)
        {
            return type == CategoryType.Expense || type == CategoryType.LimitExpense;
        }

        public bool CanAddCategory()
        {
            // Licensed users can always add. Otherwise adding is allowed while there are fewer
            // than 10 top-level expenses, so 9 allows one more and 10 blocks.
            return _licenseManager.HasLicense || Get().Count() < _maxPosibleFreeExpenseCount;
        }

        public bool IsCategoryTypeFreeEnough()
        {
            // True when no free slots remain, that is, when the Free count already equals min(10,
            // total).
            return GetMaxFreeCategoriesCount() == 0;
        }

        public int GetMaxFreeCategoriesCount()
        {
            // Example: with 12 expenses of which 4 are Free, the result is min(10, 12) - 4 = 6.
            // With 12 expenses that are all Free, GetFreeExpensesCount returns 0, so the result is
            // 10.
            return Math.Min(_maxPosibleFreeExpenseCount, Get().Count()) - GetFreeExpensesCount();
        }

        public IEnumerable<Category> GetCategoriesToBlock()
        {
            // Categories not marked Free are returned for blocking. When every category is Free,
            // all of them are returned instead, and an empty list gives an empty result.
            var expenses = Get();
            var notFree = expenses.Where(c => !c.Free);

            if (!notFree.Any())
            {
                return expenses;
            }

            return notFree;
        }

        private int GetFreeExpensesCount()
        {
            var categories = Get().ToList();
            // everyFree is true when any category lacks Free. The early zero therefore applies
            // only when all are Free and there are more than 10.
            var everyFree = categories.Where(c => !c.Free).Any();

            if (!everyFree && categories.Count() > _maxPosibleFreeExpenseCount)
            {
                return 0;
            }

            return
                categories.Count(category => category.Free);
        }

        private IEnumerable<Category> Get()
        {
            // Only expense-type categories without a parent are counted, so subcategories never
            // use up the quota.
            return _categoryService.GetAll(false, true).Where(c => c.IsExpenseType && string.IsNullOrEmpty(c.ParentUid));
        }
    }
}
