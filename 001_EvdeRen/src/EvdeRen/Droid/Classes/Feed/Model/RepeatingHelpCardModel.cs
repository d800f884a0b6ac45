/*
 * Carries a feed card's date and position; both come from the constructor and stay writable
 * afterwards.
 */
using System;
using Feed.Model;

namespace EvdeRen.Droid.Classes.Feed.Model
{
    public class RepeatingHelpCardModel : IModelCard
    {
        public RepeatingHelpCardModel(DateTime date, int order)
        {
            Date = date;
            Order = order;
        }

        public DateTime Date { get; set; }
        public int Order { get; set; }
    }
}
