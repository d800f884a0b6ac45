/*
 * One indexed transaction: its Uid, a date for ordering, and its searchable text.
 */
using System;

namespace EvdeRen.Logic.SearchEngine
{
    public class SearchableItem
    {
        public string TransactionUid { get; set; }

        public DateTime Date { get; set; }

        public string Text { get; set; }
    }
}
