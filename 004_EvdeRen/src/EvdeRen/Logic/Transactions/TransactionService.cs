/*
 * Wraps the transaction repository and keeps category amounts in step with it. Insert, Update and
 * Complete add a transaction's amounts through the category amount manager, and Update and Delete
 * first take back the stored version's amounts. ApplyAmounts is the single gate, and it ignores
 * virtual, deleted and not-yet-completed transactions. Most reads load all non-deleted
 * transactions and filter them in memory, resolving the destination as DestinationUidVer2 before
 * DestinationUid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.Factories;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Logic.Categories;
using Services.CommonLogic.Common;

namespace Evderen.Logic.Transactions
{
    // Transactions over the repository; a completed, non-virtual transaction moves the amounts of its categories.
    public class TransactionService : ITransactionService
    {
        private readonly ITransactionRepository transactionRepository;
        private readonly ITransactionFactory transactionFactory;
        private readonly ICategoryAmountManager categoryAmountManager;
        private readonly IDateTimeService dateTimeService;

        public TransactionService(ITransactionRepository transactionRepository, ITransactionFactory transactionFactory,
            ICategoryAmountManager categoryAmountManager, IDateTimeService dateTimeService)
        {
            this.transactionRepository = transactionRepository;
            this.transactionFactory = transactionFactory;
            this.categoryAmountManager = categoryAmountManager;
            this.dateTimeService = dateTimeService;
        }

        /// <summary>
        /// Creates a virtual transaction into the account dated now, passing the same amount for
        /// all three amount arguments. Virtual is set before the insert so that the stored row is
        /// virtual. Category amounts are not touched.
        /// </summary>
        public Transaction CreateVirtual(string accountUid, decimal amount)
        {
            var now = dateTimeService.Now;
            var transaction = transactionFactory.Create(null, accountUid, amount, amount, amount, now,
                TransactionType.VirtualCreditToExpenceCategory, string.Empty, default(DateTime), string.Empty, null);
            transaction.Virtual = true;
            transactionRepository.Insert(transaction);
            return transaction;
        }

        public Transaction Insert(Transaction transaction)
        {
            transactionRepository.Insert(transaction);
            // The row is stored first and then counted. A planned transaction with IsComplete
            // false is stored but adds nothing until Complete.
            ApplyAmounts(transaction, 1);
            return transaction;
        }

        public Transaction Get(string uid)
        {
            // A null or empty uid returns null without asking the repository.
            return string.IsNullOrEmpty(uid) ? null : transactionRepository.Get(uid);
        }

        public IList<Transaction> GetAll(bool withDeleted = true)
        {
            return transactionRepository.GetAll(withDeleted);
        }

        public IList<Transaction> GetByTagUid(string tagUid)
        {
            return transactionRepository.GetByTagUid(tagUid);
        }

        public IList<Transaction> GetForPeriod(DateTime startDateInclude, DateTime endDateExclude, bool withVirtual = false)
        {
            // The repository result is filtered again: deleted rows go, and the end is exclusive,
            // so for January 1 to February 1 a transaction at February 1 00:00 is left out.
            // Virtual rows stay only when asked for.
            return transactionRepository.GetForPeriod(startDateInclude, endDateExclude)
                .Where(t => !t.Deleted && t.Date >= startDateInclude && t.Date < endDateExclude && (withVirtual || !t.Virtual))
                .ToList();
        }

        public IList<Transaction> GetForCategory(string categoryUid)
        {
            return GetAll(false).Where(t => Involves(t, categoryUid)).ToList();
        }

        public IList<Transaction> GetForCategory(string categoryUid, DateTime startDate, DateTime endDate)
        {
            return GetForCategories(new[] { categoryUid }, startDate, endDate);
        }

        public IList<Transaction> GetForCategories(IEnumerable<string> categoryUids, DateTime startDate, DateTime endDate)
        {
            return transactionRepository.GetForCategories(categoryUids.ToList(), startDate, endDate)
                .Where(t => !t.Deleted).ToList();
        }

        /// <summary>
        /// A null or empty filter (after ToSet) does not restrict. The end date is exclusive
        /// despite the parameter name. Results come newest first.
        /// </summary>
        public IList<Transaction> GetForFeed(IEnumerable<string> categoryUids, IEnumerable<string> accountUids, IEnumerable<string> tagNames,
            DateTime startDateTimeInclude, DateTime endDateTimeEnclude)
        {
            var categories = ToSet(categoryUids);
            var accounts = ToSet(accountUids);
            var tags = ToSet(tagNames);
            // virtual transactions (an account's opening or corrected balance) have no source category: not feed items
            return GetAll(false)
                .Where(t => !t.Virtual && t.Date >= startDateTimeInclude && t.Date < endDateTimeEnclude)
                .Where(t => categories == null || categories.Contains(t.SourceUid) || categories.Contains(Destination(t)))
                .Where(t => accounts == null || accounts.Contains(t.SourceUid) || accounts.Contains(Destination(t)))
                .Where(t => tags == null || t.GetTagUIds().Any(tags.Contains))
                .OrderByDescending(t => t.Date)
                .ToList();
        }

        public IList<Transaction> GetDebtTransactions()
        {
            // A debt transaction is any non-deleted transaction with a non-empty DebtorCreditor.
            return GetAll(false).Where(t => !string.IsNullOrEmpty(t.DebtorCreditor)).ToList();
        }

        public IList<Transaction> GetForPeriodAccountSpendings(DateTime startDateTimeInclude, DateTime endDateTimeInclude, string categoryUid)
        {
            // Both ends are inclusive here, unlike GetForPeriod. Spendings are those leaving the
            // category as source, and incomes are those arriving at it as resolved destination.
            return GetAll(false).Where(t => !t.Virtual && t.SourceUid == categoryUid
                && t.Date >= startDateTimeInclude && t.Date <= endDateTimeInclude).ToList();
        }

        public IList<Transaction> GetForPeriodAccountIncomes(DateTime startDateTimeInclude, DateTime endDateTimeInclude, string categoryUid)
        {
            return GetAll(false).Where(t => !t.Virtual && Destination(t) == categoryUid
                && t.Date >= startDateTimeInclude && t.Date <= endDateTimeInclude).ToList();
        }

        public bool Exists(string uid)
        {
            return Get(uid) != null;
        }

        public Transaction Update(Transaction newTransaction)
        {
            // The stored version must be read before the repository update overwrites it, because
            // its amounts are the ones that have to be reversed.
            var old = transactionRepository.Get(newTransaction.Uid);
            if (old != null && !old.Deleted)
            {
                ApplyAmounts(old, -1);
            }

            // Example: changing an amount from 100 to 150 subtracts 100 and adds 150, a net change
            // of +50. If the new version is incomplete, only the subtraction happens.
            newTransaction.Timestamp = dateTimeService.UtcTicks;
            transactionRepository.Update(newTransaction);
            ApplyAmounts(newTransaction, 1);
            return newTransaction;
        }

        public void Update(IEnumerable<Transaction> transactions)
        {
            foreach (var transaction in transactions)
            {
                // Each item goes through the single-item Update, so each gets its own amount
                // correction and a fresh timestamp.
                Update(transaction);
            }
        }

        public void Delete(Transaction transaction)
        {
            // The stored copy is preferred, so the reversed amounts are those actually applied. An
            // already deleted transaction returns early, so its amounts are never subtracted
            // twice.
            var stored = transactionRepository.Get(transaction.Uid) ?? transaction;
            if (stored.Deleted)
            {
                return;
            }

            ApplyAmounts(stored, -1);
            transactionRepository.Delete(stored.Uid);
            transaction.Deleted = true;
        }

        public IList<Transaction> DeleteForCategory(string categoryId)
        {
            // The affected transactions are collected before the repository delete, and that list
            // is returned to the caller.
            var transactions = GetForCategory(categoryId);
            transactionRepository.DeleteForCategory(categoryId);
            return transactions;
        }

        public void FixDefaultAmounts(string fromCurrencyId, string toCurrencyId)
        {
            transactionRepository.FixDefaultAmounts(fromCurrencyId, toCurrencyId);
        }

        public int GetTransactionsCountForCategory(string categoryUid)
        {
            return transactionRepository.GetTransactionsCountForCategory(categoryUid);
        }

        public DateTime GetEarliestTransactionDate(IEnumerable<string> categoryUids, IEnumerable<string> tagNames, DateInterval interval)
        {
            var dates = Filtered(categoryUids, tagNames, interval).Select(t => t.Date).ToList();
            // The earliest date is cut to midnight, while the latest keeps its time.
            // DateTime.MinValue means no transaction matched.
            return dates.Any() ? dates.Min().Date : DateTime.MinValue;
        }

        public DateTime GetLatestTransactionDate(IEnumerable<string> categoryUids, IEnumerable<string> tagNames, DateInterval interval)
        {
            var dates = Filtered(categoryUids, tagNames, interval).Select(t => t.Date).ToList();
            return dates.Any() ? dates.Max() : DateTime.MinValue;
        }

        public DateTime GetLatestTransactionDateNotInTheFuture(IEnumerable<string> categoryUids, IEnumerable<string> tagNames, DateInterval interval)
        {
            var now = dateTimeService.Now;
            // Transactions dated after the current moment are dropped before taking the maximum.
            var dates = Filtered(categoryUids, tagNames, interval).Select(t => t.Date).Where(d => d <= now).ToList();
            return dates.Any() ? dates.Max() : DateTime.MinValue;
        }

        public List<Transaction> GetForRepeating(string repeatingParentId)
        {
            // Results come oldest first.
            return GetAll(false).Where(t => t.RepeatingParentId == repeatingParentId).OrderBy(t => t.Date).ToList();
        }

        public bool HasOverdueTransactions()
        {
            var today = dateTimeService.Now.Date;
            // Overdue means incomplete and dated before today's midnight, so a planned transaction
            // from earlier today is not overdue. GetFutureTransactions takes the rest of the
            // incomplete transactions.
            return GetAll(false).Any(t => t.IsComplete == false && t.Date < today);
        }

        public bool Complete(Transaction transaction)
        {
            // Only a transaction with IsComplete exactly false is completed. Null or true returns
            // false, so amounts are never added twice.
            if (transaction == null || transaction.IsComplete != false)
            {
                return false;
            }

            transaction.IsComplete = true;
            transaction.Timestamp = dateTimeService.UtcTicks;
            transactionRepository.Update(transaction);
            ApplyAmounts(transaction, 1);
            return true;
        }

        public IEnumerable<Transaction> GetFutureTransactions()
        {
            var today = dateTimeService.Now.Date;
            return GetAll(false).Where(t => t.IsComplete == false && t.Date >= today).OrderBy(t => t.Date).ToList();
        }

        /// <summary>
        /// A sign of 1 adds amounts and -1 reverses them. For example, source 100 and destination
        /// 95 with sign -1 pass -100 and -95, together with the date ticks, the source and the
        /// resolved destination.
        /// </summary>
        private void ApplyAmounts(Transaction transaction, int sign)
        {
            if (transaction.Virtual || transaction.Deleted || transaction.IsComplete == false)
            {
                return;
            }

            categoryAmountManager.UpdateCategoriesForTransaction(transaction.Date.Ticks, transaction.SourceUid,
                Destination(transaction), sign * transaction.SourceAmount, sign * transaction.DestinationAmount);
        }

        /// <summary>
        /// Start is inclusive and end is exclusive. The sequence stays lazy until the caller's
        /// ToList.
        /// </summary>
        private IEnumerable<Transaction> Filtered(IEnumerable<string> categoryUids, IEnumerable<string> tagNames, DateInterval interval)
        {
            var categories = ToSet(categoryUids);
            var tags = ToSet(tagNames);
            return GetAll(false)
                .Where(t => t.Date >= interval.StartDateInclude && t.Date < interval.EndDateExclude)
                .Where(t => categories == null || categories.Contains(t.SourceUid) || categories.Contains(Destination(t)))
                .Where(t => tags == null || t.GetTagUIds().Any(tags.Contains));
        }

        private static HashSet<string> ToSet(IEnumerable<string> values)
        {
            // Null and empty entries are removed. If nothing is left, or the input is null, the
            // result is null, which callers treat as no filter.
            var set = values == null ? null : new HashSet<string>(values.Where(v => !string.IsNullOrEmpty(v)));
            return set == null || set.Count == 0 ? null : set;
        }

        private static bool Involves(Transaction transaction, string categoryUid)
        {
            return transaction.SourceUid == categoryUid || Destination(transaction) == categoryUid;
        }

        private static string Destination(Transaction transaction)
        {
            // DestinationUidVer2 wins whenever it is non-empty.
            return string.IsNullOrEmpty(transaction.DestinationUidVer2) ? transaction.DestinationUid : transaction.DestinationUidVer2;
        }
    }
}
