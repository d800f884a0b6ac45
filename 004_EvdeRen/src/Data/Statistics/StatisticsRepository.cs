/*
 * Computes statistics in memory. Each query asks a new StatisticsQuery for the period's
 * transactions, filters them into rows, and then sums them, groups them by category or groups them
 * by tag. Expense rows pair a transaction's destination category with its source account; income
 * rows pair its source category with its destination account. The per-account query walks the
 * transactions on its own, adding outflows and subtracting inflows.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using Evderen.Services.CommonLogic.Common;

namespace Data.Statistics
{
    public class StatisticsRepository : IStatisticsRepository
    {
        private readonly IDbManager dbManager;

        public StatisticsRepository(IDbManager dbManager)
        {
            this.dbManager = dbManager;
        }

        public StatisticValueDBWrapper GetExpensesSum(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return Sum(Rows(true, expenseUIds, accountUIds, tagNames, period), period);
        }

        public StatisticValueDBWrapper GetIncomeSum(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return Sum(Rows(false, incomeUIds, accountUIds, tagNames, period), period);
        }

        public StatisticValueDBWrapper GetNetIncome(IEnumerable<string> incomeUIds, IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            // Two separate passes over the period. Example: income 1000 and expenses 750 give 250;
            // the result is negative when expenses are larger.
            var income = GetIncomeSum(incomeUIds, accountUIds, tagNames, period).Amount;
            var expense = GetExpensesSum(expenseUIds, accountUIds, tagNames, period).Amount;
            return new StatisticValueDBWrapper { Amount = income - expense, Period = period };
        }

        public IEnumerable<StatisticValueDBWrapper> GetExpensesForCategories(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return ByCategory(Rows(true, expenseUIds, accountUIds, tagNames, period), period);
        }

        public IEnumerable<StatisticValueDBWrapper> GetIncomesForCagories(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return ByCategory(Rows(false, incomeUIds, accountUIds, tagNames, period), period);
        }

        public IEnumerable<StatisticValueDBWrapper> GetExpensesForTags(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return ByTag(Rows(true, expenseUIds, accountUIds, tagNames, period), tagNames, period);
        }

        public IEnumerable<StatisticValueDBWrapper> GetIncomesForTags(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            return ByTag(Rows(false, incomeUIds, accountUIds, tagNames, period), tagNames, period);
        }

        // Per account (or goal): money that left it minus money that came in during the period.
        public IEnumerable<StatisticValueDBWrapper> GetExpenseAndIncomesForAccounts(IEnumerable<string> accountUIds, IEnumerable<string> goalUIds, DateInterval period)
        {
            var query = new StatisticsQuery(dbManager);
            // The HashSet drops a uid listed twice or in both lists; null lists count as empty.
            var uids = new HashSet<string>((accountUIds ?? Enumerable.Empty<string>()).Concat(goalUIds ?? Enumerable.Empty<string>()));
            var amounts = new Dictionary<string, decimal>();
            // Seeding every requested uid with zero keeps accounts without transactions in the
            // result.
            foreach (var uid in uids)
            {
                amounts[uid] = decimal.Zero;
            }
            foreach (var transaction in query.Transactions(period))
            {
                var source = query.Source(transaction);
                var destination = query.Destination(transaction);
                if (source != null && Counts(source, uids))
                {
                    // GetValueOrDefault starts unseen keys at zero. Example: 500 leaving an
                    // account and 200 arriving gives 300. A transfer between two counted accounts
                    // adds to one and subtracts from the other.
                    amounts[source.Uid] = amounts.GetValueOrDefault(source.Uid) + transaction.DefaultAmount;
                }
                if (destination != null && Counts(destination, uids))
                {
                    amounts[destination.Uid] = amounts.GetValueOrDefault(destination.Uid) - transaction.DefaultAmount;
                }
            }
            return amounts.Select(a => new StatisticValueDBWrapper { CategoryUid = a.Key, Amount = a.Value, Period = period }).ToList();
        }

        private static bool Counts(Category category, HashSet<string> uids)
        {
            // With an empty selection, every category whose type IsAccount accepts is counted, and
            // it appears only if it has transactions. Otherwise only the listed uids count,
            // whatever their type.
            return uids.Count == 0 ? category.IsAccountType : uids.Contains(category.Uid);
        }

        /// <summary>
        /// One transaction that passed the filters, with the uid chosen by StatisticsQuery.Match
        /// and the names of all its tags.
        /// </summary>
        private class Row
        {
            public string CategoryUid;
            public Transaction Transaction;
            public List<string> TagNames;
        }

        // Expense (or income) transactions of the period whose category, account and tags pass the filters.
        private IEnumerable<Row> Rows(bool expenses, IEnumerable<string> categoryUids, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period)
        {
            var query = new StatisticsQuery(dbManager);
            var categoryFilter = categoryUids?.ToList() ?? new List<string>();
            var accountFilter = accountUIds?.ToList() ?? new List<string>();
            var tagFilter = tagNames?.ToList() ?? new List<string>();
            var rows = new List<Row>();
            foreach (var transaction in query.Transactions(period))
            {
                // For expenses the category is the destination and the account is SourceUid; for
                // income the category is the source and the account comes from
                // TransactionRepository.Destination.
                var category = expenses ? query.Destination(transaction) : query.Source(transaction);
                var account = expenses ? transaction.SourceUid : TransactionRepository.Destination(transaction);
                // Drops transactions with no resolvable category or a category of the wrong kind.
                // Goal categories count as expenses too (Category.IsExpense).
                if (category == null || (expenses ? !category.IsExpenseType : !category.IsIncomeType))
                {
                    continue;
                }
                // ByCategory groups on the uid returned here rather than on category.Uid; a null
                // return drops the row.
                var matched = StatisticsQuery.Match(category, categoryFilter);
                if (matched == null || !StatisticsQuery.InFilter(account, accountFilter) || !query.HasTag(transaction, tagFilter))
                {
                    continue;
                }
                // Every tag name is kept, even under a tag filter, because ByTag applies the
                // filter again.
                rows.Add(new Row { CategoryUid = matched, Transaction = transaction, TagNames = query.Tags(transaction).Select(t => t.Name).ToList() });
            }
            return rows;
        }

        private static StatisticValueDBWrapper Sum(IEnumerable<Row> rows, DateInterval period)
        {
            return new StatisticValueDBWrapper { Amount = rows.Sum(r => r.Transaction.DefaultAmount), Period = period };
        }

        private static IEnumerable<StatisticValueDBWrapper> ByCategory(IEnumerable<Row> rows, DateInterval period)
        {
            // One result per matched uid, summing DefaultAmount; uids with no rows do not appear.
            return rows.GroupBy(r => r.CategoryUid)
                .Select(g => new StatisticValueDBWrapper { CategoryUid = g.Key, Amount = g.Sum(r => r.Transaction.DefaultAmount), Period = period })
                .ToList();
        }

        // A transaction counts for each of its tags (only the filtered ones when tags are filtered).
        private static IEnumerable<StatisticValueDBWrapper> ByTag(IEnumerable<Row> rows, IEnumerable<string> tagNames, DateInterval period)
        {
            var filter = tagNames?.ToList() ?? new List<string>();
            // Distinct stops a tag repeated on one transaction from counting it twice. Example: a
            // 100 transaction tagged A and B adds 100 to both, so the tag totals can exceed the
            // overall sum.
            return rows.SelectMany(r => r.TagNames.Where(n => filter.Count == 0 || filter.Contains(n)).Distinct().Select(n => new { Name = n, r.Transaction.DefaultAmount }))
                .GroupBy(x => x.Name)
                .Select(g => new StatisticValueDBWrapper { TagName = g.Key, Amount = g.Sum(x => x.DefaultAmount), Period = period })
                .ToList();
        }
    }
}
