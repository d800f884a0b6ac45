/*
 * Row shape of the RecurringTransaction table: a transfer between two categories with an amount on
 * each side, when it last recurred, its interval and a tag line.
 */
using System;
using SQLite;

namespace EvdeRen.Data
{
    // Legacy recurrence row, read only to migrate it to RepeatingTransaction.
    public class RecurringTransaction
    {
        [PrimaryKey]
        public string Uid { get; set; }
        public string SourceUid { get; set; }
        public string DestinationUid { get; set; }
        public decimal SourceAmount { get; set; }
        public decimal DestinationAmount { get; set; }
        public DateTime LastRecurred { get; set; }
        public RecurringType RecuringType { get; set; }
        public string TagLine { get; set; }
    }
}
