/*
 * Builds greeting cards for a period; forFeed selects the feed case.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Logic.Feed.Cards;

namespace Logic.Feed.Builders {

    public interface IGreetingsCardsBuilder {
        IList<GreetingsCard> BuildCards(DateInterval period, bool forFeed);
    }
}
