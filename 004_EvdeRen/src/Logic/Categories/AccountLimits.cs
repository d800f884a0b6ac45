/*
 * Places no limits on account-like categories. Adding is always allowed, the free count is
 * unbounded, and nothing is ever blocked.
 */
using System.Collections.Generic;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public class AccountLimits : ICategoryLimits
    {
        public int MaxPosibleFreeCategoriesCount
        {
            get { return int.MaxValue; }
        }

        public bool AppropriateFor(CategoryType type)
        {
            return type == CategoryType.Destination ||
                   type == CategoryType.Debt ||
                   type == CategoryType.Balance ||
                   type == CategoryType.GoalSelfTransfer;
        }

        public bool CanAddCategory()
        {
            return true;
        }

        public bool IsCategoryTypeFreeEnough()
        {
            return true;
        }

        public int GetMaxFreeCategoriesCount()
        {
            return int.MaxValue;
        }

        public IEnumerable<Category> GetCategoriesToBlock()
        {
            // Returns an empty array rather than null, so callers can enumerate the result without
            // a check.
            return new Category[0];
        }
    }
}
