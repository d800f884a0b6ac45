/*
 * Maps a snippet's type to the fragment that displays it: Guide and News both get a
 * NewsCardFragment, and Goal gets a GoalSnippetFragment.
 */
using AndroidX.Fragment.App;
using EvdeRen.Data.Feed;
using Feed.Model;

namespace Feed.Ui.FeedSnippets
{
    public class FeedSnippetFragmentFactory : IFeedSnippetFragmentFactory
    {
        public Fragment Create(FeedSnippetModel feedSnippetModel)
        {
            switch (feedSnippetModel.Type)
            {
                case FeedSnippetType.Guide:
                case FeedSnippetType.News:
                    return NewsCardFragment.NewInstance(feedSnippetModel);
                case FeedSnippetType.Goal:
                    return GoalSnippetFragment.NewInstance(feedSnippetModel);
            }
            // Any other type falls through to an empty plain fragment instead of throwing.
            return new Fragment();
        }
    }
}
