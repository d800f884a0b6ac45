/*
 * Immutable feed card model holding only the date and order passed to its constructor.
 */
using System;

namespace Feed.Model
{
    public class BlankBotCardModel : IModelCard
    {
        public DateTime Date { get; private set; }
        public int Order { get; private set; }

        public BlankBotCardModel(DateTime date, int order)
        {
            Date = date;
            Order = order;
        }
    }
}
