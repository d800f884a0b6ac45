/*
 * Pages the feed by period. GetCards loads one DateInterval, with forFeed defaulting to true.
 * GetNextPeriod takes the last loaded period, which may be null, and returns a nullable period.
 * GetEarliestDate gives the lower bound.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Logic.Feed.Cards;
using Logic.Statistics;

namespace Logic.Feed
{
    public interface IFeedService
    {
        DateTime GetEarliestDate(FeedFilter filter);

        IList<ICard> GetCards(FeedFilter filter, DateInterval forPeriod, bool forFeed = true);

        DateInterval? GetNextPeriod(FeedFilter filter, DateInterval? lastLoadedPeriod);
    }
}
