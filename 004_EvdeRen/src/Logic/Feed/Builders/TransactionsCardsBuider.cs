/*
 * Turns the transaction history for a filter and period into one card per calendar day. Entries
 * are first reduced to one per transaction uid, then grouped by the date part of the transaction
 * date. Each day's entries are sorted newest first and summed into a signed change that the
 * currency service formats. Every card shares one balance-hidden flag computed from the filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Logic.CashFlow;
using Logic.Feed.Cards;
using Logic.Statistics;

namespace Logic.Feed.Builders
{
    public class TransactionsCardsBuider : ITransactionsCardsBuider{
        private readonly ITransactionHistoryService _transactionHistoryService;
        private readonly ICategoryService _categoryService;
        private readonly ICashFlowService _cashFlowService;
        private readonly ICurrencyService _currencyService;

        public TransactionsCardsBuider(ITransactionHistoryService transactionHistoryService, ICashFlowService cashFlowService,
            ICurrencyService currencyService, ICategoryService categoryService){
            _transactionHistoryService = transactionHistoryService;
            _categoryService = categoryService;
            _cashFlowService = cashFlowService;
            _currencyService = currencyService;
        }

        public IList<TransactionsCard> BuildCards(FeedFilter filter, DateInterval forPeriod){
            var transactionHistoryList = _transactionHistoryService.GetHistoryForPeriod(filter, forPeriod);
            
            return GroupTransactionsToCards(filter, transactionHistoryList);
        }

        private IList<TransactionsCard> GroupTransactionsToCards(FeedFilter filter,
            IEnumerable<TransactionHistory> transactionHistoryList){
            var groupedByDate = Distinct(transactionHistoryList)
                .GroupBy(history => history.Transaction.Date.Date);
            var hideBalance = BalanceHidden(filter);

            var cards = new List<TransactionsCard>();

            foreach (var grouping in groupedByDate){
                var card = new TransactionsCard();
                card.Date = grouping.Key;
                // Within a day, entries run from latest to earliest time. Day cards follow the
                // order in which GroupBy first meets each day.
                card.HistoryList = grouping.OrderByDescending(h => h.Transaction.Date).ToList();
                // IsComplete is read with .Value, so every non-deleted transaction must have it
                // set; a null value throws InvalidOperationException.
                card.HasIncompleteTransactions =
                    grouping.Any(g => !g.Transaction.Deleted && !g.Transaction.IsComplete.Value);
                card.Change = GetChange(card.HistoryList);
                card.FormattedChange = _currencyService.FormatMoneyWithSign(card.Change);
                card.BalanceHidden = hideBalance;

                cards.Add(card);
            }

            return cards;
        }

        private bool BalanceHidden(FeedFilter filter)
        {
            var allAccountsCount = _categoryService.GetAll(true).Count(category => !category.DeletedWithTransactions);

            // Balance is hidden when any account or tag is selected, or when the selected category
            // count differs from the number of categories not deleted with transactions. For
            // example, with five such categories and four selected, it is hidden.
            var accountIsNotAll = filter.CategoryUIds.Count() != allAccountsCount;
            
            return filter.AccountUIds.Any()
                   || accountIsNotAll
                   || filter.TagNames.Any();
        }

        private decimal GetChange(IEnumerable<TransactionHistory> transactionHistoryList){
            return transactionHistoryList.Sum(value => {
                // Neutral, deleted and incomplete entries add 0; the rest add DefaultAmount, with
                // IsPositive choosing the sign. For example, +100 and -30 give a change of 70.
                if (!value.IsNeutral && !value.Transaction.Deleted
                                     && value.Transaction.IsComplete.Value){
                    return value.IsPositive ? value.Transaction.DefaultAmount : -value.Transaction.DefaultAmount;
                }

                return 0;
            });
        }


        private IEnumerable<TransactionHistory> Distinct(IEnumerable<TransactionHistory> cards){
            // Entries that share a transaction uid collapse to one, preferring the positive-side
            // entry and otherwise taking the group's first entry.
            var groups = cards.GroupBy(h => new Boxed<string>(h.Transaction.Uid));
            var result = new List<TransactionHistory>();

            foreach (var group in groups){
                var history = group.FirstOrDefault(h => h.IsPositive);
                if (history != null){
                    result.Add(history);
                }
                else{
                    result.Add(group.FirstOrDefault());
                }
            }

            return result;
        }
    }
}
