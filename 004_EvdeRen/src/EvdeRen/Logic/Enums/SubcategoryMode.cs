/*
 * Lists subcategory selection modes numbered from 1, so default(SubcategoryMode), which is 0,
 * matches no named member.
 */
namespace EvdeRen.Logic.Enums
{
    public enum SubcategoryMode
    {
        OnlyParent = 1,
        OnlySubcategories = 2,
        ParentAndSubcategories = 3,
    }
}
