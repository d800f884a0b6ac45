/*
 * Display model for a statistics card. Date and Order are fixed, and NeedReloadStatistics is its
 * only mutable state.
 */
using System;
using Logic.Feed.Cards;

namespace Feed.Model
{
    public class StatisticsCardModel : IModelCard, ICard
    {
        public StatisticsCardModel(DateTime date, int order)
        {
            Date = date;
            Order = order;
        }

        public DateTime Date { get; }

        public int Order { get; }
        public bool NeedReloadStatistics { get; set; }
    }
}
