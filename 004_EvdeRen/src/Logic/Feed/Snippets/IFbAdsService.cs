/*
 * Returns the ad snippets already loaded, as FeedSnippet items.
 */
using System.Collections.Generic;
using EvdeRen.Data.Feed;

namespace Logic.Feed.Snippets
{
    public interface IFbAdsService
    {
        IEnumerable<FeedSnippet> GetLoadedAds();
    }
}
