/*
 * A transaction record stored through SQLite, with Uid as primary key, implementing ITransaction.
 * Its tags are kept in one comma-joined string, TagLine. The tag methods parse TagLine into a
 * distinct list, change that list and write it back through SetTagUids, so TagLine is the only
 * state they share and the only one stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using SQLite;

namespace EvdeRen.Data
{
    public class Transaction : ITransaction
    {
        /// <summary>
        /// Tag uids are joined with this character, so a uid that contains a comma would be split
        /// into two uids when read back.
        /// </summary>
        private const char TagSeparator = ',';

        [PrimaryKey]
        public string Uid { get; set; }
        public string SourceUid { get; set; }
        public string DestinationUid { get; set; }
        public string DestinationUidVer2 { get; set; }
        public DateTime Date { get; set; }
        public decimal SourceAmount { get; set; }
        public decimal DestinationAmount { get; set; }
        public decimal DefaultAmount { get; set; }
        public TransactionType TransactionType { get; set; }
        public bool Virtual { get; set; }
        public string Note { get; set; }
        public RecurringType RecurringType { get; set; }
        public string RecurringTransactionUid { get; set; }
        public long CreatedTimestamp { get; set; }
        public long Timestamp { get; set; }
        public bool Deleted { get; set; }
        public string DebtorCreditor { get; set; }
        public DateTime DebtDeadLine { get; set; }
        public DateTime DebtPaymentDate { get; set; }
        public string DebtPaymentTransactionId { get; set; }
        public string TagLine { get; set; }
        public string RepeatingParentId { get; set; }
        public bool? IsComplete { get; set; }
        public int Counter { get; set; }

        /// <summary>
        /// SQLite does not store this list. It is still an ordinary public property for any other
        /// serializer.
        /// </summary>
        [Ignore]
        public IList<string> DebtPaymentTransactionIds { get; set; } = new List<string>();

        /// <summary>
        /// MemberwiseClone is shallow, so the clone shares the DebtPaymentTransactionIds list with
        /// this instance until someone replaces it.
        /// </summary>
        internal Transaction Clone()
        {
            return (Transaction)MemberwiseClone();
        }

        public List<string> GetTagUIds()
        {
            // Empty entries and repeats are dropped, so "a,,b,a" yields ["a", "b"], and a null or
            // empty TagLine yields a new empty list.
            return string.IsNullOrEmpty(TagLine)
                ? new List<string>()
                : TagLine.Split(new[] { TagSeparator }, StringSplitOptions.RemoveEmptyEntries).Distinct().ToList();
        }

        public void SetTagUids(IEnumerable<string> newTagUids)
        {
            // A null sequence clears TagLine to an empty string. Null or empty uids and duplicates
            // are skipped, so ["a", "", "a", "b"] becomes "a,b".
            TagLine = newTagUids == null
                ? string.Empty
                : string.Join(TagSeparator.ToString(), newTagUids.Where(uid => !string.IsNullOrEmpty(uid)).Distinct());
        }

        public void AddTagUid(string tagUid)
        {
            var uids = GetTagUIds();
            // A null tagUid passes this check but is filtered out by SetTagUids, so TagLine stays
            // the same.
            if (!uids.Contains(tagUid))
            {
                uids.Add(tagUid);
                SetTagUids(uids);
            }
        }

        public void RemoveTagUid(string tagId)
        {
            var uids = GetTagUIds();
            // One Remove is enough because GetTagUIds has already removed duplicates. TagLine is
            // rewritten only when something was removed.
            if (uids.Remove(tagId))
            {
                SetTagUids(uids);
            }
        }
    }
}
