/*
 * Builds category-editing cards for one FeedFilter and DateInterval, returned as a list.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Logic.Feed.Cards;
using Logic.Statistics;

namespace Logic.Feed.Builders
{
    public interface ICategoryEditingCardsBuilder
    {
        IList<CategoryEditingCard> BuildCards(FeedFilter filter, DateInterval forPeriod);
    }
}
