/*
 * Keeps an in-memory record of deleted transactions so they can be listed again and restored. Add
 * loads the transaction by uid, sets its Deleted flag, and files it in one of two stores: debt
 * payments go into a dictionary mapped to the uid of their debt, and everything else goes into a
 * plain list. Deleting a debt also files each of its payments under that debt. Get filters both
 * stores by category and date range, Restore re-inserts a copy and recreates payments through the
 * debt service, and RemoveAll empties both stores. Add has to run while the transaction can still
 * be read through the transaction controller, because a uid it cannot load is silently ignored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.Factories;
using EvdeRen.Logic.Categories;
using Evderen.Logic.Transactions.Interfaces;
using Logic.EventBus;

namespace EvdeRen.Logic
{
    public class RecentlyDeletedTransactionController : IRecentlyDeletedTransactionController
    {
        public RecentlyDeletedTransactionController(ICategoryUiController categoryController, ITransactionController transactionController, IDebtService debtTransactionService, ITransactionService transactionService, ITransactionFactory transactionFactory, IEventBus eventBus)
        {
            this.eventBus = eventBus;
            this.transactionFactory = transactionFactory;
            this.transactionService = transactionService;
            this.categoryController = categoryController;
            this.debtTransactionService = debtTransactionService;
            this.transactionController = transactionController;
        }

        private readonly ITransactionController transactionController;
        private readonly IDebtService debtTransactionService;
        private readonly ICategoryUiController categoryController;
        private readonly ITransactionService transactionService;
        private readonly ITransactionFactory transactionFactory;
        private readonly IEventBus eventBus;

        /// <summary>
        /// Deleted transactions that are not debt payments. An entry is removed once it has been
        /// restored.
        /// </summary>
        private readonly List<Transaction> _deletedTransactions = new List<Transaction>();
        /// <summary>
        /// Maps each deleted payment transaction to the uid of the debt it pays off. Restore uses
        /// the value to find the payments of a debt and to re-attach a payment to its debt.
        /// Dictionary.Add throws if the same key is added twice.
        /// </summary>
        private readonly Dictionary<Transaction, string> _deletedDebtPaymentsTransactions = new Dictionary<Transaction, string>();

        public void Add(string transactionUid)
        {
            // The uid's role decides the store: a payment is kept with its debt's uid, and any
            // other transaction goes to the plain list.
            if (debtTransactionService.IsDebtPayment(transactionUid))
            {
                var debtTransactionUid = debtTransactionService.GetDebtTransactionUid(transactionUid);
                AddToDeletedPayments(transactionUid, debtTransactionUid);
            }
            else
            {
                AddToDeleted(transactionUid);
            }
        }

        private void AddToDeletedPayments(string paymentTransactionUid, string debtTransactionUid)
        {
            var transaction = transactionController.Get(paymentTransactionUid);
            if (transaction == null)
            {
                // An unknown uid records nothing.
                return;
            }

            transaction.Deleted = true;
            _deletedDebtPaymentsTransactions.Add(transaction, debtTransactionUid);
        }

        private void AddToDeleted(string transactionUid)
        {
            var transaction = transactionController.Get(transactionUid);
            if (transaction == null)
            {
                return;
            }

            transaction.Deleted = true;
            _deletedTransactions.Add(transaction);
            // The payment uids are stored on the deleted transaction itself. Each payment is then
            // filed under this debt's Uid, which lets Restore bring the payments back along with
            // the debt.
            transaction.DebtPaymentTransactionIds = debtTransactionService.GetDebtPaymentTransactionUids(transactionUid).ToList();
            foreach (string paymentTransactionUid in transaction.DebtPaymentTransactionIds)
            {
                AddToDeletedPayments(paymentTransactionUid, transaction.Uid);
            }
        }

        public IEnumerable<Transaction> Get(string categoryUid, DateTime fromDate, DateTime toDate, bool forFeed)
        {
            // Where is deferred, so the query reads the live list each time it is enumerated. It
            // is also re-run inside the payment query below.
            var transactionsToRestore = _deletedTransactions.Where(transaction => IsNeedToShow(transaction, categoryUid, fromDate, toDate));

            if (forFeed)
            {
                // Feed callers get only the plain deleted transactions, never the payments.
                return transactionsToRestore;
            }

            // Drops a payment when its debt is already in the result. For example, if debt D and
            // its payment P are both deleted and D matches the filter, only D is returned. If D is
            // outside the date range and P is inside it, P is returned on its own.
            var paymentTransactionsToRestore = from pair in _deletedDebtPaymentsTransactions
                                               where transactionsToRestore.Any(t => t.Uid == pair.Value) == false
                                               where IsNeedToShow(pair.Key, categoryUid, fromDate, toDate)
                                               select pair.Key;

            // Union also removes duplicate entries between the two sequences.
            return transactionsToRestore.Union(paymentTransactionsToRestore);
        }

        private bool IsNeedToShow(Transaction transaction, string categoryUid, DateTime fromDate, DateTime toDate)
        {
            // The range includes fromDate and excludes toDate, so a transaction dated exactly
            // toDate is not shown. The category may match either side of the transaction.
            if ((transaction.SourceUid == categoryUid || transaction.DestinationUidVer2 == categoryUid)
                && transaction.Date >= fromDate && transaction.Date < toDate)
            {
                return true;
            }

            return false;
        }

        public void Restore(string transactionUid)
        {
            // Payments are looked up first. A uid found there is restored as a payment only.
            if (TryRestoreFromDeletedPayments(transactionUid))
            {
                return;
            }

            var deletedTransaction = _deletedTransactions.FirstOrDefault(transaction => transaction.Uid == transactionUid);
            if (deletedTransaction == null)
            {
                return;
            }

            // The factory builds a fresh copy of the deleted transaction. Payments are then paid
            // off against newTransaction, the value returned by Insert, rather than the deleted
            // object.
            var restoredTransaction = transactionFactory.CreateRestored(deletedTransaction);
            restoredTransaction.Deleted = false;
            var newTransaction = transactionService.Insert(restoredTransaction);

            // ToArray takes a snapshot, because the loop removes entries from the dictionary.
            // Removing entries while enumerating the live dictionary would throw
            // InvalidOperationException.
            foreach (var pair in _deletedDebtPaymentsTransactions.Where(pair => pair.Value == deletedTransaction.Uid).ToArray())
            {
                CreateRestoredDebtPayment(pair.Key, newTransaction);
                _deletedDebtPaymentsTransactions.Remove(pair.Key);
            }

            _deletedTransactions.Remove(deletedTransaction);
            
            // Only this debt-or-plain path asks the event bus to refresh the main screen.
            eventBus.UpdateMainScreen();
        }

        private bool TryRestoreFromDeletedPayments(string transactionUid)
        {
            var deletedPaymentTransaction = _deletedDebtPaymentsTransactions
                .Keys
                .FirstOrDefault(transaction => transaction.Uid == transactionUid);

            if (deletedPaymentTransaction == null)
            {
                return false;
            }

            // The stored value is the debt uid, and the debt is read fresh through the transaction
            // controller.
            var debtTransaction = transactionController.Get(_deletedDebtPaymentsTransactions[deletedPaymentTransaction]);
            CreateRestoredDebtPayment(deletedPaymentTransaction, debtTransaction);
            _deletedDebtPaymentsTransactions.Remove(deletedPaymentTransaction);

            return true;
        }

        /// <summary>
        /// A payment is not re-inserted as a stored record. Instead, PayOffDebt is called again
        /// with the original categories and with both amounts formatted as strings in the current
        /// number format.
        /// </summary>
        private Transaction CreateRestoredDebtPayment(Transaction deletedDebtPaymentTransaction, Transaction debtTransaction)
        {
            var payedFromCategory = categoryController.Get(deletedDebtPaymentTransaction.SourceUid);
            var payedToCategory = categoryController.Get(deletedDebtPaymentTransaction.DestinationUidVer2);

            return debtTransactionService.PayOffDebt(
                payedFromCategory,
                payedToCategory,
                deletedDebtPaymentTransaction.SourceAmount.ToString(Text.CurrentNumberFormat),
                deletedDebtPaymentTransaction.DestinationAmount.ToString(Text.CurrentNumberFormat),
                debtTransaction);
        }

        public void RemoveAll()
        {
            // The Deleted flag on the cleared transactions is left unchanged.
            _deletedTransactions.Clear();
            _deletedDebtPaymentsTransactions.Clear();
        }
    }
}
