/*
 * Immutable feed card model that records only a date and an order from its constructor.
 */
using System;
using Logic.Feed.Cards;

namespace Feed.Model
{
    public class HeaderCardModel : IModelCard
    {
        public DateTime Date { get; private set; }
        public int Order { get; private set; }

        public HeaderCardModel(DateTime date, int order)
        {
            Order = order;
            Date = date;
        }
    }
}
