/*
 * Factory contract that produces an AndroidX Fragment for a given FeedSnippetModel.
 */
namespace Feed.Ui.FeedSnippets
{
    using AndroidX.Fragment.App;
    using Model;

    public interface IFeedSnippetFragmentFactory
    {
        Fragment Create(FeedSnippetModel feedSnippetModel);
    }
}
