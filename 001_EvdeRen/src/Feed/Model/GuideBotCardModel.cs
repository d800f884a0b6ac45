/*
 * Immutable feed card model holding only the date and order passed to its constructor.
 */
using System;

namespace Feed.Model
{
    public class GuideBotCardModel : IModelCard
    {
        public DateTime Date { get; private set; }
        public int Order { get; private set; }

        public GuideBotCardModel(DateTime date, int order)
        {
            Date = date;
            Order = order;
        }
    }
}
