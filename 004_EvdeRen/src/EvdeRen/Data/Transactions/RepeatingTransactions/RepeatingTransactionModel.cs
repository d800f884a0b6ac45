/*
 * Editing form of a repeating schedule that carries the prototype transaction as an object.
 * RepeatingTransactionFactory turns it into the stored RepeatingTransaction, and
 * RepeatingModelConverter turns it back. RepeatPastTransaction is not carried by either
 * conversion.
 */
using System;

namespace EvdeRen.Data.Transactions.RepeatingTransactions
{
    public class RepeatingTransactionModel
    {
        public string Id { get; set; }
        public Transaction Prototype { get; set; }
        public bool RepeatPastTransaction { get; set; }
        public DateTime LastRepeatDate { get; set; }
        public DateTime RepeatUntil { get; set; }
        public int Frequency { get; set; }
        public RepeatingPeriod Period { get; set; }
        public DayOfWeek[] RepeatingDays { get; set; }
        public bool Deleted { get; set; }
    }
}
