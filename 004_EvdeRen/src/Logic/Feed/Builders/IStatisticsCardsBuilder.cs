/*
 * Builds statistics cards for a period, given the interval end date as a DateTime.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Common;
using Logic.Feed.Cards;

namespace Logic.Feed.Builders
{
    public interface IStatisticsCardsBuilder
    {
        IList<StatisticsCard> BuildCards(DateInterval forPeriod, DateTime intervalEndDate);
    }
}
