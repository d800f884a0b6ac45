/*
 * Returns the icon-name catalog for a given CategoryType.
 */
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Categories
{
    public interface ICategoryIconNamesFactory
    {
        ICategoryIconNames FromType(CategoryType type);
    }
}
