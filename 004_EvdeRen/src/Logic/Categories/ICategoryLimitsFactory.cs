/*
 * Returns the category limits for a given CategoryType.
 */
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public interface ICategoryLimitsFactory
    {
        ICategoryLimits FromType(CategoryType type);
    }
}
