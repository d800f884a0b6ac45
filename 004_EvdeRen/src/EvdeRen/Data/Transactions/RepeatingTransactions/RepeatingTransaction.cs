/*
 * Each JSON column is paired with an object property: the string field keeps the loaded text, and
 * the object field caches the parsed or assigned value. Whichever side was set last wins.
 */
using System;
using Newtonsoft.Json;
using SQLite;

namespace EvdeRen.Data.Transactions.RepeatingTransactions
{
    // Schedule of a repeating transaction; the prototype and the days are stored (and synced) as JSON.
    public class RepeatingTransaction
    {
        /// <summary>
        /// When this field is non-null it takes precedence over transactionJson on every read of
        /// TransactionJson.
        /// </summary>
        private Transaction prototype;
        private string transactionJson;
        private DayOfWeek[] repeatingDays;
        private string daysJson;

        [PrimaryKey]
        public string Id { get; set; }
        public DateTime LastRepeatDate { get; set; }
        public DateTime RepeatUntil { get; set; }
        public int Counter { get; set; }
        public long Timestamp { get; set; }
        public RepeatingPeriod Period { get; set; }
        public int Frequency { get; set; }
        public bool Deleted { get; set; }

        public string TransactionJson
        {
            // While an object is cached, it is reserialized on every read, so in-place edits to
            // the prototype reach storage. The JSON also includes DebtPaymentTransactionIds,
            // because SQLite's Ignore attribute does not affect Newtonsoft.Json.
            get => prototype != null ? JsonConvert.SerializeObject(prototype) : transactionJson;
            set
            {
                transactionJson = value;
                // The cached object is dropped so that the next Prototype read parses the new
                // text.
                prototype = null;
            }
        }

        public string DaysJson
        {
            get => repeatingDays != null ? JsonConvert.SerializeObject(repeatingDays) : daysJson;
            set
            {
                daysJson = value;
                repeatingDays = null;
            }
        }

        [Ignore]
        public Transaction Prototype
        {
            // The parsed object is cached. With empty JSON the result is null, which is not
            // cached, so every read checks again.
            get => prototype ??= string.IsNullOrEmpty(transactionJson) ? null : JsonConvert.DeserializeObject<Transaction>(transactionJson);
            set => prototype = value;
        }

        [Ignore]
        public DayOfWeek[] RepeatingDays
        {
            // Empty or missing JSON gives an empty array, and that array is cached.
            get => repeatingDays ??= string.IsNullOrEmpty(daysJson) ? new DayOfWeek[0] : JsonConvert.DeserializeObject<DayOfWeek[]>(daysJson);
            set => repeatingDays = value;
        }
    }
}
