/*
 * Builds snippet cards for a period, given the latest transaction date as a DateTime.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Logic.Feed.Cards;

namespace Logic.Feed.Builders
{
    public interface IFeedSnippetsCardsBuilder
    {
        IList<FeedSnippetsCard> BuildCards(DateInterval forPeriod, DateTime latestTransactionDate);
    }
}
