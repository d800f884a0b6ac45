/*
 * Returns the amount validator for a given CategoryType.
 */
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public interface ICategoryAmountValidatorsFactory
    {
        ICategoryAmountValidator FromType(CategoryType type);
    }
}
