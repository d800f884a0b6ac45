/*
 * Four update kinds: delete or update a section, and remove or add an item.
 */
namespace Feed.Adapter
{
    public enum UpdateTransactionAction
    {
        DeleteSection,
        UpdateSection,
        RemoveItem,
        AddItem
    }
}
