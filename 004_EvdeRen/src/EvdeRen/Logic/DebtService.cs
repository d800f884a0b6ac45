/*
 * Keeps links between debt transactions and the transactions that pay them off. The links are
 * DebtPayment records, looked up by payment transaction uid and pointing at the debt transaction
 * uid. PayOffDebt inserts a payment transaction through the transaction service and then records
 * its link. The amount queries sum the linked payments against the debt's own amount, using the
 * type of the debt's destination category to pick source or destination amounts. The removal
 * methods delete only link records, and the period totals leave out payment transactions and
 * subtract the payments linked to what remains.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.Factories;
using CoinKeper.Data.Transactions.Factories;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Enums;
using Logic.EventBus;

namespace EvdeRen.Logic
{
    public class DebtService : IDebtService
    {
        private readonly ITransactionService transactionService;
        private readonly IDebtPaymentRepository debtPaymentRepository;
        private readonly ICategoryService categoryService;
        private readonly IDebtTransactionFactory debtTransactionFactory;
        private readonly ITransactionAmountValidator transactionAmountValidator;
        private readonly ICurrencyService currencyService;
        private readonly ITransactionFactory transactionFactory;
        private readonly ITransactionTypeResolver typeResolver;
        private readonly IEventBus eventBus;
        private readonly ISettingsService settingsService;

        public DebtService(ITransactionService transactionService, IDebtPaymentRepository debtPaymentRepository, ICategoryService categoryService, IDebtTransactionFactory debtTransactionFactory, ITransactionAmountValidator transactionAmountValidator, ICurrencyService currencyService, ITransactionFactory transactionFactory, ITransactionTypeResolver typeResolver, IEventBus eventBus, ISettingsService settingsService)
        {
            this.settingsService = settingsService;
            this.eventBus = eventBus;
            this.typeResolver = typeResolver;
            this.transactionFactory = transactionFactory;
            this.currencyService = currencyService;
            this.transactionAmountValidator = transactionAmountValidator;
            this.debtTransactionFactory = debtTransactionFactory;
            this.categoryService = categoryService;
            this.debtPaymentRepository = debtPaymentRepository;
            this.transactionService = transactionService;
        }

        /// <summary>
        /// Returns null with nothing stored when the validator rejects the amounts (errorCallback
        /// is handed to it) or when the insert returns null. The new transaction is dated now and
        /// copies the debtor/creditor, deadline and note of the debt. Its default amount comes from
        /// the currency service, using both amounts and both currencies.
        /// </summary>
        public Transaction PayOffDebt(Category source, Category destination, string sourceAmount, string destinationAmount,
                                      Transaction debtTransaction, Action<string> errorCallback = null)
        {
            // Item1 is the validity flag; Item2 and Item3 are the source and destination amounts
            // used below.
            Tuple<bool, decimal, decimal> amounts = transactionAmountValidator.CheckTransaction(sourceAmount,
                                                                                                destinationAmount,
                                                                                                errorCallback);
            if (amounts.Item1 == false)
            {
                return null;
            }

            decimal valueSourceAmount = amounts.Item2;
            decimal valueDestinationAmount = amounts.Item3;
            decimal valueDefaultAmount = currencyService.DefaultAmountForTransaction(valueSourceAmount,
                                                                                      source.CurrencyId,
                                                                                      valueDestinationAmount,
                                                                                      destination.CurrencyId);
            TransactionType type = typeResolver.Resolve(source, destination, false);

            Transaction transaction = transactionFactory.Create(source.Uid, destination.Uid, valueSourceAmount, valueDestinationAmount, valueDefaultAmount,
                   DateTime.Now, type, debtTransaction.DebtorCreditor, debtTransaction.DebtDeadLine,
                    debtTransaction.Note, null);

            Transaction transactionResult = transactionService.Insert(transaction);
            if (transactionResult == null)
            {
                return null;
            }

            // The link is made only after a successful insert and uses the uid of the stored
            // transaction.
            var debtPaymenmt = debtTransactionFactory.Create(transactionResult.Uid, debtTransaction.Uid);
            debtPaymentRepository.Insert(debtPaymenmt);

            // The debt transaction takes the payment date of the inserted payment and is saved
            // again.
            debtTransaction.DebtPaymentDate = transactionResult.DebtPaymentDate;
            transactionService.Update(debtTransaction);

            // Marks changes as unsynchronized; SynchronizationService sets this back to true after
            // a valid sync response.
            settingsService.AllChangesSynchronized = false;
            eventBus.UpdateMainScreen();

            return transactionResult;
        }

        /// <summary>
        /// Uids that already have a link are skipped, so repeating the same list adds nothing.
        /// Every new link points to the one debt transaction uid.
        /// </summary>
        public void CreateDebtPayments(IList<string> debtPaymentTransactionUids, string debtTransactionUid)
        {
            foreach (string debtPaymentUid in debtPaymentTransactionUids)
            {
                if (debtPaymentRepository.Exists(debtPaymentUid))
                {
                    continue;
                }

                var debtPayment = debtTransactionFactory.Create(debtPaymentUid, debtTransactionUid);
                debtPaymentRepository.Insert(debtPayment);
            }
        }

        public IEnumerable<string> GetDebtPaymentTransactionUids(string debtTransactionUid)
        {
            var transactions = debtPaymentRepository.GetByDebtTransactionUid(debtTransactionUid).Select(payment => payment.DebtPaymentTransactionUid);
            return transactions ?? new List<string>();
        }

        public string GetDebtTransactionUid(string debtPaymentTransactionUid)
        {
            DebtPayment debtPayment = debtPaymentRepository.Get(debtPaymentTransactionUid);
            if (debtPayment != null)
            {
                return debtPayment.DebtTransactionUid;
            }

            return null;
        }

        public decimal GetPaymentAmount(string transactionUid)
        {
            var transaction = transactionService.Get(transactionUid);
            return GetPaymentAmount(transaction);
        }

        /// <summary>
        /// Sums the linked payments of a debt. If the debt's destination category has type Debt,
        /// each payment's SourceAmount is added; otherwise its DestinationAmount is added. For
        /// example, source amounts of 30 and 50 give 80. Links whose payment transaction no longer
        /// exists are deleted here and add nothing.
        /// </summary>
        private decimal GetPaymentAmount(Transaction debtTransaction)
        {
            var debtPayments = debtPaymentRepository.GetByDebtTransactionUid(debtTransaction.Uid);

            decimal debtPaymentsAmount = 0m;
            CategoryType debtTransactionDestinationCatType = categoryService.Get(debtTransaction.DestinationUidVer2).CategoryType;
            // ToArray takes a snapshot first, so deleting orphaned links inside the loop does not
            // disturb the enumeration.
            foreach (var debtPayment in debtPayments.ToArray())
            {
                var debtUidTransaction = transactionService.Get(debtPayment.DebtPaymentTransactionUid);
                if (debtUidTransaction == null)
                {
                    debtPaymentRepository.Delete(debtPayment);
                    continue;
                }

                debtPaymentsAmount += debtTransactionDestinationCatType == CategoryType.Debt
                    ? debtUidTransaction.SourceAmount
                    : debtUidTransaction.DestinationAmount;
            }

            return debtPaymentsAmount;
        }

        /// <summary>
        /// Uses the same destination-category rule to pick the debt amount. With a Debt destination
        /// and a DestinationAmount of 100, payments of 80 leave the debt open, while 100 or more
        /// close it, so overpayment also counts as closed.
        /// </summary>
        public bool IsDebtClosed(string transactionUid)
        {
            var debtTransaction = transactionService.Get(transactionUid);
            CategoryType destinationCategoryType = categoryService.Get(debtTransaction.DestinationUidVer2).CategoryType;
            decimal debtPaymentsAmount = GetPaymentAmount(debtTransaction);
            decimal debtAmount = destinationCategoryType == CategoryType.Debt
                ? debtTransaction.DestinationAmount
                : debtTransaction.SourceAmount;

            return debtPaymentsAmount >= debtAmount;
        }

        public bool IsDebtPayment(string transactionUid)
        {
            return debtPaymentRepository.Get(transactionUid) != null;
        }

        /// <summary>
        /// True when either category has type Debt. Both categories are read without a null check,
        /// whereas IsDebtTransaction returns false for a missing one.
        /// </summary>
        public bool IsDebt(string sourceUid, string destUid)
        {
            CategoryType sourceCategoryType = categoryService.Get(sourceUid).CategoryType;
            CategoryType destinationCategoryType = categoryService.Get(destUid).CategoryType;
            return sourceCategoryType == CategoryType.Debt ||
                   destinationCategoryType == CategoryType.Debt;
        }

        /// <summary>
        /// Deletes the link of the given uid itself (when it is a payment) and the links of every
        /// payment made against it. The transactions themselves stay. Union drops a duplicated uid.
        /// </summary>
        public void Remove(string transactionUid)
        {
            var uidsToDelete =
                new List<string> { transactionUid }.Union(GetDebtPaymentTransactionUids(transactionUid));
            Remove(uidsToDelete);
        }

        /// <summary>
        /// Like Remove, but keeps the given transaction's own link and deletes only the links of
        /// its payments.
        /// </summary>
        public void RemoveForTransaction(string transactionUid)
        {
            var uidsToDelete = GetDebtPaymentTransactionUids(transactionUid);
            Remove(uidsToDelete);
        }

        /// <summary>
        /// Each uid that is itself a payment goes through Remove, which also clears links of
        /// payments attached to it. Uids without a link are ignored.
        /// </summary>
        public void DeletePaymentsForTransactions(IEnumerable<string> transactionsUids)
        {
            foreach (string transactionUid in transactionsUids)
            {
                bool isDebtPayment = IsDebtPayment(transactionUid);
                if (isDebtPayment)
                {
                    Remove(transactionUid);
                }
            }
        }

        /// <summary>
        /// Each uid is looked up as a payment transaction uid, and uids without a link are skipped.
        /// </summary>
        private void Remove(IEnumerable<string> uidsToDelete)
        {
            foreach (var uid in uidsToDelete)
            {
                var debtPayment = debtPaymentRepository.Get(uid);
                if (debtPayment != null)
                {
                    debtPaymentRepository.Delete(debtPayment);
                }
            }
        }

        /// <summary>
        /// Removes history entries in place when they are payments of a debt whose source or
        /// destination is forCategory. Only entries touching a Debt category are checked. A null
        /// entry, a missing link or a missing debt transaction leaves the entry in the list.
        /// Looping over a ToList copy lets entries be removed from the original during the loop.
        /// </summary>
        public void ExcludeDebtPaymentTransactions(IList<TransactionHistory> transactionHistoryList, string forCategory)
        {
            foreach (var transactionHistory in transactionHistoryList.ToList())
            {
                if (transactionHistory != null)
                {
                    if (IsDebtTransaction(transactionHistory.Transaction.SourceUid, transactionHistory.Transaction.DestinationUidVer2))
                    {
                        DebtPayment debtPayment = debtPaymentRepository.Get(transactionHistory.Transaction.Uid);
                        if (debtPayment != null)
                        {
                            var debtTransaction = transactionService.Get(debtPayment.DebtTransactionUid);
                            if (debtTransaction != null)
                            {
                                if (debtTransaction.SourceUid == forCategory || debtTransaction.DestinationUidVer2 == forCategory)
                                {
                                    transactionHistoryList.Remove(transactionHistory);
                                }
                            }
                        }
                    }
                }
            }
        }

        private bool IsDebtTransaction(string sourceCatUid, string destCatUid)
        {
            Category sourceCat = categoryService.Get(sourceCatUid);
            Category destCat = categoryService.Get(destCatUid);

            if (sourceCat == null || destCat == null)
            {
                return false;
            }

            return sourceCat.CategoryType == CategoryType.Debt || destCat.CategoryType == CategoryType.Debt;
        }

        /// <summary>
        /// Drops every transaction that has a payment link, looping over a copy so the collection
        /// can change during the loop.
        /// </summary>
        private void ExcludeDebtPaymentTransactions(ICollection<Transaction> transactionList)
        {
            foreach (var transaction in transactionList.ToList())
            {
                var debtPayment = debtPaymentRepository.Get(transaction.Uid);
                if (debtPayment != null)
                {
                    transactionList.Remove(transaction);
                }
            }
        }

        /// <summary>
        /// The filter is deferred, so each enumeration reruns both checks per debt transaction,
        /// including repository queries and the orphan-link deletion in GetPaymentAmount.
        /// </summary>
        public IEnumerable<Transaction> GetOpenedDebtTransactions()
        {
            return transactionService.GetDebtTransactions()
                .Where(t => (!IsDebtClosed(t.Uid) && !IsDebtPayment(t.Uid)));
        }

        /// <summary>
        /// Sums SourceAmount of the account's spendings in the period, then subtracts
        /// DestinationAmount of payments linked to the remaining transactions. The result is
        /// floored at zero: spendings of 200 with linked payments of 150 give 50, and with payments
        /// of 250 give 0.
        /// </summary>
        public decimal GetForPeriodAccountSpendings(DateTime startDateTimeInclude, DateTime endDateTimeInclude, string categoryUid)
        {
            var transactions = transactionService.GetForPeriodAccountSpendings(startDateTimeInclude, endDateTimeInclude, categoryUid);
            // Runs before GetPaymentTransactions so that payments are counted only as reductions,
            // not also as spendings.
            ExcludeDebtPaymentTransactions(transactions);

            IEnumerable<Transaction> debtPayments = GetPaymentTransactions(transactions);

            decimal value = transactions.Sum(transaction => transaction.SourceAmount) -
                            debtPayments.Sum(transaction => transaction.DestinationAmount);

            return value >= 0 ? value : 0;
        }

        /// <summary>
        /// Mirrors the spendings total: DestinationAmount of the remaining incomes minus
        /// SourceAmount of their linked payments, floored at zero.
        /// </summary>
        public decimal GetForPeriodAccountIncomes(DateTime startDateTimeInclude, DateTime endDateTimeInclude, string categoryUid)
        {
            var transactions = transactionService.GetForPeriodAccountIncomes(startDateTimeInclude, endDateTimeInclude, categoryUid);
            ExcludeDebtPaymentTransactions(transactions);

            IEnumerable<Transaction> debtPayments = GetPaymentTransactions(transactions);

            decimal value = transactions.Sum(transaction => transaction.DestinationAmount) -
                            debtPayments.Sum(transaction => transaction.SourceAmount);

            return value >= 0 ? value : 0;
        }

        /// <summary>
        /// Resolves the payment transactions linked to each given transaction. Transactions with no
        /// links add nothing, and links whose transaction no longer exists are dropped from the
        /// result without being deleted.
        /// </summary>
        private IEnumerable<Transaction> GetPaymentTransactions(IEnumerable<Transaction> debtTransactions)
        {
            var debtPayments = new List<DebtPayment>();
            foreach (var transaction in debtTransactions)
            {
                debtPayments.AddRange(debtPaymentRepository.GetByDebtTransactionUid(transaction.Uid));
            }

            var debtPaymentTransactions = new List<Transaction>();
            foreach (var debtPayment in debtPayments)
            {
                debtPaymentTransactions.Add(transactionService.Get(debtPayment.DebtPaymentTransactionUid));
            }

            debtPaymentTransactions.RemoveAll(t => t == null);

            return debtPaymentTransactions;
        }
    }
}
