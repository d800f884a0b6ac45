/*
 * Applies a free-tier limit of one to income categories, counting them through
 * ICategoryService.Get(CategoryType.Income, false) and letting a license override the limit when
 * adding.
 */
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using Evderen.Services.CommonLogic.Enums;
using System.Collections.Generic;
using System.Linq;

namespace Logic.Categories
{
    public class IncomeLimits : ICategoryLimits
    {
        private readonly ICategoryService _categoryService;
        private readonly ILicenseManager _licenseManager;

        public int MaxPosibleFreeCategoriesCount
        {
            get { return _maxFreeIncomeCount; }
        }
        private readonly int _maxFreeIncomeCount = 1;

        public IncomeLimits(ICategoryService categoryService, ILicenseManager licenseManager)
        {
            _categoryService = categoryService;
            _licenseManager = licenseManager;
        }

        public bool AppropriateFor(CategoryType type)
        {
            return type == CategoryType.Income;
        }

        public bool CanAddCategory()
        {
            // A license lifts the limit; otherwise adding is allowed only while the count is below
            // one, that is, when no income category exists.
            return _licenseManager.HasLicense ||
                _categoryService.Get(CategoryType.Income, false).Count < _maxFreeIncomeCount;
        }

        public bool IsCategoryTypeFreeEnough()
        {
            var incomeCategories = _categoryService.Get(CategoryType.Income, false);
            // When no category is marked Free, including an empty list where both counts are zero,
            // the type is not free enough.
            if (incomeCategories.Count == incomeCategories.Count(category => !category.Free))
                return false;

            // Otherwise it passes while the free count does not exceed the limit: one free
            // category passes, two fail.
            return incomeCategories.Count(category => category.Free) <= _maxFreeIncomeCount;
        }

        public int GetMaxFreeCategoriesCount()
        {
            return _maxFreeIncomeCount;
        }

        public IEnumerable<Category> GetCategoriesToBlock()
        {
            // Returns every income category from the same query, not only those beyond the limit.
            return _categoryService.Get(CategoryType.Income, false);
        }
    }
}
