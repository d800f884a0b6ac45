/*
 * Transaction storage contract. It covers lookups by uid, period, categories or tag, operation-day
 * listings, and rows changed since a sync timestamp. It also gives per-category counts, earliest
 * and latest dates, writes, bulk deletion per category, detaching a recurrence, and a correction
 * of default amounts given the local and server default currencies.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Data
{
    public interface ITransactionRepository
    {
        DateTime LastOperationDay { get; }
        IEnumerable<DateTime> LastSevenOperationDays { get; }
        IEnumerable<DateTime> AllOperationDays { get; }
        Transaction Get(string transactionUid);
        IList<Transaction> GetAll(bool withDeleted = false);
        IEnumerable<Transaction> GetForPeriod(DateTime from, DateTime to);
        IList<Transaction> GetForCategories(List<string> categoryUids, DateTime from, DateTime to);
        IList<Transaction> GetByTagUid(string tagUid);
        IEnumerable<Transaction> GetTransactionWithTags();
        IEnumerable<Transaction> GetUpdates(long localSyncTimestamp);
        int GetTransactionsCountForCategory(string categoryUid);
        DateTime GetEarliestTransactionDate();
        DateTime GetLatestTransactionDate();
        void Insert(Transaction transaction);
        void Update(Transaction transaction);
        /// <summary>
        /// Deletes by uid, while Insert and Update take the whole transaction.
        /// </summary>
        void Delete(string transactionUid);
        void DeleteForCategory(string categoryUid);
        void RemoveRecurrenceFor(string recurUid);
        void FixDefaultAmounts(string selfDefaultCurrency, string serverDefaultCurrency);
        void Clear();
    }
}
