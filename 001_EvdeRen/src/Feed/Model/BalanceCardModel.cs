/*
 * Feed card model with a settable order and a read-only date.
 */
using System;

namespace Feed.Model
{
    public class BalanceCardModel : IModelCard
    {
        public int Order { get; set; }

        public DateTime Date { get; }
    }
}
