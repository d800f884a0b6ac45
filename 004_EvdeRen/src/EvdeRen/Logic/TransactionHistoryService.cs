/*
 * Builds the rows shown in the transaction feed for a filter and a period. GetHistoryForPeriod
 * fetches stored transactions matching the filter and, for each filtered category, adds that
 * category's recently deleted transactions. It turns each one into a TransactionHistory through
 * GetHistory, then lets the debt service exclude debt payment rows. GetHistory works out the sign,
 * neutrality and debt state of a row and formats its amount and extra text. Deleted transactions
 * and those with a missing category keep only what the TransactionHistory constructor sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Tags;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Entity;
using Evderen.Services.CommonLogic.Enums;
using Logic.Statistics;

namespace EvdeRen.Logic
{
    public class TransactionHistoryService : ITransactionHistoryService
    {
        private IDebtService _debtTransactionService;
        private ICurrencyService _currencyService;
        private ICategoryService _categoryService;
        private ITagServiceNew _tagService;
        private ITransactionService transactionService;
        private IRecentlyDeletedTransactionController _recentlyDeletedTransactionService;

        public TransactionHistoryService(IDebtService debtTransactionService, ICurrencyService currencyService,
            ICategoryService categoryService, ITransactionService transactionService, IRecentlyDeletedTransactionController recentlyDeletedTransactionService,
            ITagServiceNew tagService)
        {
            _recentlyDeletedTransactionService = recentlyDeletedTransactionService;
            _debtTransactionService = debtTransactionService;
            _currencyService = currencyService;
            _categoryService = categoryService;
            this.transactionService = transactionService;
            _tagService = tagService;
        }

        public IList<TransactionHistory> GetHistoryForPeriod(FeedFilter filter, DateInterval forPeriod)
        {
            var fromDate = forPeriod.StartDateInclude;
            var toDate = forPeriod.EndDateInclude;
            var transactions = transactionService.GetForFeed(
                filter.CategoryUIds, filter.AccountUIds, filter.TagNames, fromDate, toDate)
                .ToList();
            var transactionHistories = new List<TransactionHistory>();

            // Rows are built per category. A transfer from A to B with both A and B in the filter
            // produces two rows, one from each category's point of view.
            foreach (var categoryUid in filter.CategoryUIds)
            {
                var transForCategory = new List<Transaction>(transactions.FindAll(t => t.SourceUid == categoryUid ||
                    t.DestinationUidVer2 == categoryUid));

                var deletedTransactions = _recentlyDeletedTransactionService.Get(categoryUid, fromDate, toDate, forFeed: true).ToList();
                // Union drops a transaction that appears in both the stored and the deleted lists.
                var unionTransactions = transForCategory.Union(deletedTransactions).ToList();
                var category = _categoryService.Get(categoryUid);

                foreach (var transaction in unionTransactions)
                {
                    // For a spending category, transactions with a zero destination amount produce
                    // no row.
                    if (category.CategoryType == CategoryType.SpendingCategory && transaction.DestinationAmount == 0)
                    {
                        continue;
                    }

                    var transactionHistory = GetHistory(transaction, category:  category);
                    transactionHistories.Add(transactionHistory);
                }
                
                // The debt service receives the whole list accumulated so far, not only this
                // category's rows.
                _debtTransactionService.ExcludeDebtPaymentTransactions(transactionHistories, categoryUid);
            }

            return transactionHistories;
        }

        private TransactionHistory GetHistory(Transaction transaction, Category category)
        {
            var history = new TransactionHistory(transaction, category);

            // Deleted transactions skip all the formatting below.
            if (transaction.Deleted)
            {
                return history;
            }

            var sourceCategory = _categoryService.Get(transaction.SourceUid);
            var destinationCategory = _categoryService.Get(transaction.DestinationUidVer2);
            if (sourceCategory == null || destinationCategory == null)
            {
                // If either category cannot be loaded, the row is returned without sign, amount or
                // names.
                return history;
            }

            var isDebt = _debtTransactionService.IsDebt(sourceCategory.Uid, destinationCategory.Uid);

            // The sign depends on the viewed category's type and on whether that category is the
            // transaction's source.
            history.IsPositive = TransactionIsPositive(category.CategoryType, history.IsInSourceCategory);
            history.IsNeutral = AmountIsNeutral(sourceCategory, destinationCategory);
            history.IsClosedDebt = isDebt && _debtTransactionService.IsDebtClosed(history.Transaction.Uid);
            history.IsOpenedDebt = isDebt && !_debtTransactionService.IsDebtPayment(history.Transaction.Uid);
            history.ForFeed = true;
            history.IsBankAccount = sourceCategory.CategoryType == CategoryType.BankCredit ||
                destinationCategory.CategoryType == CategoryType.BankCredit;
            history.IsComplete = transaction.IsComplete.HasValue &&
                                 transaction.IsComplete.Value;
            history.FromRepeating = !string.IsNullOrEmpty(transaction.RepeatingParentId);

            // A non-positive row is formatted from the negated amount. For example, an expense of
            // 50 is formatted as -50 in the viewed category's currency.
            var transactionAmountString = _currencyService.FormatMoneyWithSign(history.IsPositive ? history.TransactionAmount : -history.TransactionAmount, category.CurrencyId);

            // in feed we shouldn't use +/- when the action is move :for example:  transfer, debt repayment, debt payment
            transactionAmountString =  history.IsNeutral ? transactionAmountString.Replace("+", "").Replace("-", "") : transactionAmountString;
                                            
            // Only debts have a payment amount; any other transaction uses 0, which keeps the
            // single-amount format below.
            var paymentAmount = isDebt ? _debtTransactionService.GetPaymentAmount(history.Transaction.Uid) : 0;
            var paymentAmountString = _currencyService.FormatMoneyWithSign(paymentAmount,  category.CurrencyId);

            // if an open debt is partly paid then show amount as "paymentamount / transactionamount"
            if (!history.IsClosedDebt && paymentAmount > 0)
            {
                history.Amount = string.Format("{0} / {1}", paymentAmountString, transactionAmountString);
            }
            else
            {
                history.Amount = transactionAmountString;
            }
           
            if (transaction.Virtual)
            {
                // A virtual transaction shows the fixed name "Virtual" as its source instead of
                // the source category's name.
                history.SourceCategoryName = "Virtual";
                history.DestinationCategoryName = destinationCategory.Name;
            }
            else
            {
                history.SourceCategoryName = sourceCategory.Name;
                history.DestinationCategoryName = destinationCategory.Name;
            }

            history.AdditionalInfo = "";
            if (!string.IsNullOrEmpty(history.Transaction.DebtorCreditor))
            {
                // The destination category type chooses the wording: a debtor category gets the
                // "take from" text, and any other gets the "give away" text, followed by the
                // debtor or creditor name.
                var type = _categoryService.Get(history.Transaction.DestinationUidVer2).CategoryType;
                history.AdditionalInfo = string.Format("{0} {1} ",
                    type == CategoryType.DebtorCategory
                        ? Text.Current.TakeFrom.ToLower()
                        : Text.Current.GiveAway.ToLower(), history.Transaction.DebtorCreditor);
            }

            // The deadline is appended only when it differs from default(DateTime), which is the
            // value meaning no deadline was set.
            if (history.Transaction.DebtDeadLine != default(DateTime))
            {
                history.AdditionalInfo += string.Format("{0} {1}", Text.Current.Till.ToLower(), history.Transaction.DebtDeadLine.ToShortDateString());
            }

            if (!string.IsNullOrEmpty(history.Transaction.TagLine))
            {
                // Each tag the tag service returns is appended as "#name " after the debtor and
                // deadline text.
                var tagUids = history.Transaction.GetTagUIds();
                foreach (var tag in _tagService.Get(tagUids))
                {
                    history.AdditionalInfo += string.Format("#{0} ", tag.Name);
                }
            }

            return history;
        }

        /// <summary>
        /// Expense rows are never positive, while Income and Savings rows always are. Every other
        /// type, including debtor and bank credit, is positive only when the viewed category is the
        /// destination. For example, money leaving a debtor category shows as negative.
        /// </summary>
        private bool TransactionIsPositive(CategoryType categoryType, bool categoryIsSource)
        {
            switch (categoryType)
            {
                case CategoryType.Expense:
                    {
                        return false;
                    }
                case CategoryType.DebtorCategory:
                case CategoryType.BankCredit:
                    return !categoryIsSource;
                case CategoryType.Income:
                case CategoryType.Savings:
                    {
                        return true;
                    }
                default:
                    return !categoryIsSource;
            }
        }

        /// <summary>
        /// A row is neutral unless income is its source or an expense is its destination. For
        /// example, a transfer between two accounts is neutral, so GetHistory strips its sign.
        /// </summary>
        private bool AmountIsNeutral(Category source, Category destination)
        {
            if (source.CategoryType == CategoryType.Income || destination.CategoryType == CategoryType.Expense)
            {
                return false;
            }

            return true;
        }
    }
}
