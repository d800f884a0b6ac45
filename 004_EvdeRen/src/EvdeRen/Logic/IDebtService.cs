/*
 * Declares debt bookkeeping over transactions. A debt transaction links to payment transactions by
 * uid, and the service maps between the two, reports whether a debt is closed or a payment, and
 * creates or removes payments. It also sums an account's spendings or incomes over an inclusive
 * date range.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public interface IDebtService
    {
        IEnumerable<Transaction> GetOpenedDebtTransactions();

        /// <summary>
        /// One debt uid maps to many payment uids; the reverse lookup below returns a single debt
        /// uid for a payment.
        /// </summary>
        IEnumerable<String> GetDebtPaymentTransactionUids(String debtTransactionUid);

        String GetDebtTransactionUid(String debtPaymentTransactionUid);

        Decimal GetPaymentAmount(String transactionUid);

        void Remove(String uid);

        void RemoveForTransaction(String transactionUid);

        void DeletePaymentsForTransactions(IEnumerable<String> transactionsUids);

        void ExcludeDebtPaymentTransactions(IList<TransactionHistory> transactionHistoryList, String forCategory);

        Boolean IsDebtClosed(String transactionUid);

        Boolean IsDebtPayment(String transactionUid);

        /// <summary>
        /// Decides from the source and destination category uids alone, without a transaction.
        /// </summary>
        Boolean IsDebt(String sourceCategoryUid, String destCategoryUid);

        /// <summary>
        /// Source and destination amounts are strings in each category's currency; errors go to the
        /// optional callback.
        /// </summary>
        Transaction PayOffDebt(Category source,
                               Category destination,
                               String sourceAmount,
                               String destinationAmount,
                               Transaction debtTransaction,
                               Action<string> errorCallback = null);

        /// <summary>
        /// Links a list of payment transaction uids to one debt transaction uid in a single call.
        /// </summary>
        void CreateDebtPayments(IList<string> debtPaymentTransactionUids, string debtTransactionUid);

        /// <summary>
        /// Both date bounds are inclusive, as the parameter names state, and the result covers one
        /// category.
        /// </summary>
        Decimal GetForPeriodAccountSpendings(DateTime startDateTimeInclude, DateTime endDateTimeInclude,
            string categoryUid);

        Decimal GetForPeriodAccountIncomes(DateTime startDateTimeInclude, DateTime endDateTimeInclude,
            string categoryUid);
    }
}
