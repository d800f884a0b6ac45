/*
 * Choices for deleting a subcategory; Canceled is zero, so a default value means no action was
 * chosen.
 */
namespace EvdeRen.Logic
{
    public enum SubcategoryDeletionType
    {
        Canceled = 0,
        MoveTransactionToParent = 1,
        RemoveTransactions = 2,
    }
}
