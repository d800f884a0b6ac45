/*
 * Kinds of feed adapter view holders; Transaction is the only kind.
 */
namespace Feed.Adapter
{
    public enum FeedViewHolderType
    {
        Transaction
    }
}
