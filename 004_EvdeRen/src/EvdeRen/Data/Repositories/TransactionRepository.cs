/*
 * Stores transactions in SQLite through the base repository's Table, Query and Db. Delete and
 * DeleteForCategory set Deleted and a fresh Timestamp instead of removing the rows, and GetUpdates
 * filters only on Timestamp, so deleted rows are returned with the rest. Each transaction's tags
 * are mirrored into TransactionTagLink rows: Insert and Update rewrite them inside one dbManager
 * transaction, and the delete methods remove them. DestinationSql in SQL and Destination in C#
 * choose the destination column by the same rule, so SQL filters and in-memory code agree.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Currencies;

namespace EvdeRen.Data.Repositories
{
    public class TransactionRepository : SqliteRepository<Transaction>, ITransactionRepository
    {
        // Destination of a transaction: DestinationUidVer2, or the legacy DestinationUid when it is empty.
        public const string DestinationSql = "COALESCE(NULLIF(DestinationUidVer2, ''), DestinationUid)";

        private readonly ICurrencyRateService currencyRateService;

        public TransactionRepository(IDbManager dbManager, ICurrencyRateService currencyRateService) : base(dbManager)
        {
            this.currencyRateService = currencyRateService;
        }

        /// <summary>
        /// AllOperationDays is sorted ascending, so the last item is the latest day; with no
        /// completed transactions this is default(DateTime).
        /// </summary>
        public DateTime LastOperationDay => AllOperationDays.LastOrDefault();

        /// <summary>
        /// Newest first and at most seven; fewer days give a shorter list.
        /// </summary>
        public IEnumerable<DateTime> LastSevenOperationDays => AllOperationDays.Reverse().Take(7).ToList();

        /// <summary>
        /// Only rows whose IsComplete equals true count. Dates are cut to midnight, then
        /// deduplicated and sorted, so two transactions on one day yield one entry.
        /// </summary>
        public IEnumerable<DateTime> AllOperationDays =>
            Table.Where(t => !t.Deleted).ToList()
                .Where(t => t.IsComplete == true).Select(t => t.Date.Date).Distinct().OrderBy(d => d).ToList();

        public Transaction Get(string transactionUid)
        {
            return Find(transactionUid);
        }

        public IList<Transaction> GetAll(bool withDeleted = false)
        {
            return withDeleted ? Table.ToList() : Table.Where(t => !t.Deleted).ToList();
        }

        public IEnumerable<Transaction> GetForPeriod(DateTime from, DateTime to)
        {
            // The range is half-open: from 1 March to 1 April covers all of March and nothing on 1
            // April.
            return Table.Where(t => !t.Deleted && t.Date >= from && t.Date < to).OrderBy(t => t.Date).ToList();
        }

        public IList<Transaction> GetForCategories(List<string> categoryUids, DateTime from, DateTime to)
        {
            // A null or empty list returns an empty result without running a query.
            if (categoryUids == null || categoryUids.Count == 0)
            {
                return new List<Transaction>();
            }
            // The same placeholder list appears twice in the SQL, so the uids are added twice in
            // the order of the ? markers. For uids a and b the arguments are [a, b, a, b, from,
            // to].
            var inList = Placeholders(categoryUids);
            var args = new List<object>();
            args.AddRange(categoryUids);
            args.AddRange(categoryUids);
            args.Add(from);
            args.Add(to);
            return Query($"SELECT * FROM [Transaction] WHERE Deleted = 0 AND (SourceUid IN ({inList}) OR {DestinationSql} IN ({inList})) AND Date >= ? AND Date < ? ORDER BY Date", args.ToArray());
        }

        public IList<Transaction> GetByTagUid(string tagUid)
        {
            // Depends on TransactionTagLink matching the transactions' tags, which WriteTagLinks
            // keeps up on Insert and Update.
            return Query("SELECT t.* FROM [Transaction] t JOIN [TransactionTagLink] l ON l.TransactionUid = t.Uid WHERE l.TagUid = ? AND t.Deleted = 0", tagUid);
        }

        public IEnumerable<Transaction> GetTransactionWithTags()
        {
            return Table.Where(t => !t.Deleted && t.TagLine != null && t.TagLine != "").ToList();
        }

        public IEnumerable<Transaction> GetUpdates(long localSyncTimestamp)
        {
            // Deleted rows are not filtered out, so a soft delete with a newer Timestamp shows up
            // here.
            return Table.Where(t => t.Timestamp > localSyncTimestamp).ToList();
        }

        public int GetTransactionsCountForCategory(string categoryUid)
        {
            // A transaction counts once even when the category is both its source and its
            // destination.
            return Db.ExecuteScalar<int>($"SELECT COUNT(*) FROM [Transaction] WHERE Deleted = 0 AND (SourceUid = ? OR {DestinationSql} = ?)", categoryUid, categoryUid);
        }

        public DateTime GetEarliestTransactionDate()
        {
            var first = Table.Where(t => !t.Deleted).OrderBy(t => t.Date).FirstOrDefault();
            // The date is cut to midnight; with no transactions the result is today.
            return first?.Date.Date ?? DateTime.Now.Date;
        }

        public DateTime GetLatestTransactionDate()
        {
            var last = Table.Where(t => !t.Deleted).OrderByDescending(t => t.Date).FirstOrDefault();
            // Unlike the earliest date, the found Date keeps its time of day; only the empty
            // fallback is today at midnight.
            return last?.Date ?? DateTime.Now.Date;
        }

        public override void Insert(Transaction transaction)
        {
            // InsertOrReplace overwrites a row with the same uid; the row and its tag links are
            // written inside one transaction.
            dbManager.BeginTransaction();
            Db.InsertOrReplace(transaction);
            WriteTagLinks(transaction);
            dbManager.CommitTransaction();
        }

        public override void Update(Transaction transaction)
        {
            dbManager.BeginTransaction();
            Db.Update(transaction);
            WriteTagLinks(transaction);
            dbManager.CommitTransaction();
        }

        public void Delete(string transactionUid)
        {
            // The row stays as a soft delete with a new Timestamp, while its tag links are removed
            // outright.
            Db.Execute("UPDATE [Transaction] SET Deleted = 1, Timestamp = ? WHERE Uid = ?", DbHelper.CurrentTimestamp, transactionUid);
            Db.Execute("DELETE FROM [TransactionTagLink] WHERE TransactionUid = ?", transactionUid);
        }

        public void DeleteForCategory(string categoryUid)
        {
            dbManager.BeginTransaction();
            // Links are removed for every transaction of the category, deleted or not. The update
            // then touches only rows with Deleted = 0, so rows deleted earlier keep their old
            // Timestamp.
            Db.Execute($"DELETE FROM [TransactionTagLink] WHERE TransactionUid IN (SELECT Uid FROM [Transaction] WHERE SourceUid = ? OR {DestinationSql} = ?)", categoryUid, categoryUid);
            Db.Execute($"UPDATE [Transaction] SET Deleted = 1, Timestamp = ? WHERE Deleted = 0 AND (SourceUid = ? OR {DestinationSql} = ?)", DbHelper.CurrentTimestamp, categoryUid, categoryUid);
            dbManager.CommitTransaction();
        }

        // The legacy recurrence became a repeating transaction (same uid) that repeats its latest transaction:
        // that original goes, the earlier ones stay as plain transactions.
        public void RemoveRecurrenceFor(string recurUid)
        {
            // Newest first, so the first item is the latest transaction of the recurrence.
            var recurred = Table.Where(t => t.RecurringTransactionUid == recurUid && !t.Deleted).OrderByDescending(t => t.Date).ToList();
            if (recurred.Count > 0)
            {
                Delete(recurred[0].Uid);
            }
            // Clears the recurrence uid on every row that has it, including the row just deleted.
            Db.Execute("UPDATE [Transaction] SET RecurringTransactionUid = NULL WHERE RecurringTransactionUid = ?", recurUid);
        }

        public void FixDefaultAmounts(string selfDefaultCurrency, string serverDefaultCurrency)
        {
            // Nothing is recomputed when the server currency is unknown or equals the local one.
            if (string.IsNullOrEmpty(serverDefaultCurrency) || serverDefaultCurrency == selfDefaultCurrency)
            {
                return;
            }
            // Maps category uid to CurrencyId, read once before the loop.
            var currencies = Db.Table<Category>().ToList().ToDictionary(c => c.Uid, c => c.CurrencyId);
            dbManager.BeginTransaction();
            foreach (var transaction in GetAll())
            {
                // A null uid becomes an empty key, since Dictionary throws on a null key. A
                // missing category leaves the currency null, and the server default is used in its
                // place.
                currencies.TryGetValue(transaction.SourceUid ?? string.Empty, out var sourceCurrency);
                currencies.TryGetValue(Destination(transaction) ?? string.Empty, out var destinationCurrency);
                var amount = currencyRateService.DefaultAmountForTransaction(transaction.SourceAmount, sourceCurrency ?? serverDefaultCurrency,
                    transaction.DestinationAmount, destinationCurrency ?? serverDefaultCurrency, serverDefaultCurrency);
                // One UPDATE per transaction, all committed together.
                Db.Execute("UPDATE [Transaction] SET DefaultAmount = ? WHERE Uid = ?", amount, transaction.Uid);
            }
            dbManager.CommitTransaction();
        }

        public override void Clear()
        {
            // Tag links are wiped along with the transactions.
            base.Clear();
            Db.DeleteAll<TransactionTagLink>();
        }

        public static string Destination(Transaction transaction)
        {
            // Same rule as DestinationSql: NULLIF turns '' into NULL and COALESCE then takes
            // DestinationUid. Both null and empty DestinationUidVer2 fall back to the legacy
            // column.
            return string.IsNullOrEmpty(transaction.DestinationUidVer2) ? transaction.DestinationUid : transaction.DestinationUidVer2;
        }

        private void WriteTagLinks(Transaction transaction)
        {
            // Old links go first so that removed tags disappear. A deleted transaction is left
            // with no links.
            Db.Execute("DELETE FROM [TransactionTagLink] WHERE TransactionUid = ?", transaction.Uid);
            if (transaction.Deleted)
            {
                return;
            }
            foreach (var tagUid in transaction.GetTagUIds())
            {
                Db.Insert(new TransactionTagLink { TransactionUid = transaction.Uid, TagUid = tagUid });
            }
        }
    }
}
