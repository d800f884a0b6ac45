/*
 * Category limits for one type: a maximum free count, checks whether a category may be added, and
 * a list of categories to block.
 */
using System.Collections.Generic;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public interface ICategoryLimits
    {
        int MaxPosibleFreeCategoriesCount { get; }

        bool AppropriateFor(CategoryType type);

        bool CanAddCategory();

        bool IsCategoryTypeFreeEnough();

        int GetMaxFreeCategoriesCount();

        IEnumerable<Category> GetCategoriesToBlock();
    }
}
