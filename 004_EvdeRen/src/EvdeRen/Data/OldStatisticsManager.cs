/*
 * Computes expense and income statistics by filtering transactions in memory through a
 * StatisticsQuery built over the database manager on each call. Flows is the common step: it keeps
 * the transactions of an interval that the query classifies as expense or income, limited to the
 * given accounts when a list is passed. GetPeriodStatistics groups those flows by root category
 * and tag. Value sums them under a caller's predicate for the single-number methods. The daily
 * methods work on raw transactions of a period or of one day.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.Statistics;
using Evderen.Services.CommonLogic.Common;

namespace EvdeRen.Data
{
    public class OldStatisticsManager : IOldStatisticsManager
    {
        private readonly IDbManager dbManager;

        public OldStatisticsManager(IDbManager dbManager)
        {
            this.dbManager = dbManager;
        }

        // Per category (root): its total (no TagUid) and, when it has tagged transactions, its amount per tag
        // ("" for the untagged rest). For the ByTag types: amount per (category, tag), "" for untagged.
        public IList<InternalSubcategoryPeriodStatistics> GetPeriodStatistics(DateInterval dateIntervalValue, StatisticType type, IEnumerable<string> accountsToFilter)
        {
            // Expenses and ExpensesByTag count expenses; every other type counts income.
            var expenses = type == StatisticType.Expenses || type == StatisticType.ExpensesByTag;
            var byTag = type == StatisticType.ExpensesByTag || type == StatisticType.IncomeByTag;
            var query = new StatisticsQuery(dbManager);
            var parts = new List<(string category, string tag, decimal amount)>();
            foreach (var transaction in Flows(query, dateIntervalValue, expenses, accountsToFilter))
            {
                // Expenses are grouped by the root of the destination category and income by the
                // root of the source, so subcategory amounts roll up into their top-level
                // category.
                var category = query.Root(expenses ? query.Destination(transaction) : query.Source(transaction)).Uid;
                var tags = transaction.GetTagUIds();
                if (tags.Count == 0)
                {
                    parts.Add((category, string.Empty, transaction.DefaultAmount));
                }
                // A transaction with several tags adds its full amount once per tag, so the tag
                // rows of one category can add up to more than its real total.
                parts.AddRange(tags.Select(tag => (category, tag, transaction.DefaultAmount)));
            }
            var result = parts.GroupBy(p => (p.category, p.tag))
                .Select(g => new InternalSubcategoryPeriodStatistics { CategoryUid = g.Key.category, TagUid = g.Key.tag, Amount = g.Sum(p => p.amount) })
                .ToList();
            // Example: in Food, A of 10 tagged t1 and t2 plus untagged B of 5 give the rows t1 10,
            // t2 10 and "" 5, which are returned as they are for the ByTag types.
            if (byTag)
            {
                return result;
            }
            var totals = new List<InternalSubcategoryPeriodStatistics>();
            foreach (var group in result.GroupBy(r => r.CategoryUid))
            {
                // The total is summed again from the flows rather than from the tag rows, so the
                // same example gives Food 15, not 25; Flows is evaluated once more for each
                // category.
                var total = Flows(query, dateIntervalValue, expenses, accountsToFilter)
                    .Where(t => query.Root(expenses ? query.Destination(t) : query.Source(t)).Uid == group.Key)
                    .Sum(t => t.DefaultAmount);
                totals.Add(new InternalSubcategoryPeriodStatistics { CategoryUid = group.Key, Amount = total });
                // Tag rows, including the "" row for untagged amounts, are kept only when at least
                // one transaction of the category has a tag; otherwise just the total row remains.
                if (group.Any(r => r.TagUid != string.Empty))
                {
                    totals.AddRange(group);
                }
            }
            return totals;
        }

        public IEnumerable<string> GetAccountsUidsWithTransactions()
        {
            var query = new StatisticsQuery(dbManager);
            // Takes all transactions from DateTime.MinValue to DateTime.MaxValue and both of their
            // sides, whatever the direction; nulls and non-account categories are dropped before
            // the uids are made distinct.
            return query.Transactions(DateTime.MinValue, DateTime.MaxValue)
                .SelectMany(t => new[] { query.Source(t), query.Destination(t) })
                .Where(c => c != null && c.IsAccountType)
                .Select(c => c.Uid)
                .Distinct()
                .ToList();
        }

        public OneValueStatistics GetExpenseStatistics(string categoryUid, DateInterval dateInterval)
        {
            // IsUnder matches the destination itself or a direct child of it, so a transaction in
            // a grandchild of categoryUid is not counted.
            return Value(dateInterval, true, null, (q, t) => IsUnder(q, q.Destination(t), categoryUid));
        }

        public OneValueStatistics GetTagExpenseStatistics(string tagUid, DateInterval dateInterval)
        {
            // Tag totals apply no account filter and count any expense carrying the tag, whatever
            // its category.
            return Value(dateInterval, true, null, (q, t) => t.GetTagUIds().Contains(tagUid));
        }

        public OneValueStatistics GetIncomeStatistics(string categoryUid, DateInterval dateInterval)
        {
            return Value(dateInterval, false, null, (q, t) => IsUnder(q, q.Source(t), categoryUid));
        }

        public OneValueStatistics GetTagIncomeStatistics(string tagUid, DateInterval dateInterval)
        {
            return Value(dateInterval, false, null, (q, t) => t.GetTagUIds().Contains(tagUid));
        }

        public OneValueStatistics GetAllExpensesStatistics(DateInterval interval, IEnumerable<string> accountsToFilter)
        {
            return Value(interval, true, accountsToFilter, (q, t) => true);
        }

        public OneValueStatistics GetAllIncomesStatistics(DateInterval interval, IEnumerable<string> accountsToFilter)
        {
            return Value(interval, false, accountsToFilter, (q, t) => true);
        }

        public IEnumerable<DateTime> GetDatesForDailyStatistcs(IEnumerable<string> categoryUids, DateInterval period)
        {
            var query = new StatisticsQuery(dbManager);
            var uids = categoryUids?.ToList();
            // A transaction counts when its source or its destination is in the list, whether it
            // is an income, an expense or neither; a null list keeps all of them.
            return query.Transactions(period)
                .Where(t => uids == null || uids.Contains(t.SourceUid) || uids.Contains(Repositories.TransactionRepository.Destination(t)))
                .Select(t => t.Date.Date)
                .Distinct()
                .OrderBy(d => d)
                .ToList();
        }

        // Income categories with what they brought (positive), expense categories with what was spent (negative).
        public IEnumerable<DailyCategoryAmount> GetDailyStatisticsAmount(IEnumerable<string> categoryUids, DateTime date)
        {
            var query = new StatisticsQuery(dbManager);
            var uids = categoryUids?.ToList();
            var amounts = new List<DailyCategoryAmount>();
            foreach (var transaction in query.Transactions(date.Date, date.Date.AddDays(1)))
            {
                // Transactions that are neither income nor expense are dropped. Example: a salary
                // of 100 from S and expenses of 20 and 5 into Food give S +100 and Food -25.
                if (query.IsIncome(transaction))
                {
                    amounts.Add(new DailyCategoryAmount { CategoryUid = transaction.SourceUid, Amount = transaction.DefaultAmount });
                }
                else if (query.IsExpense(transaction))
                {
                    amounts.Add(new DailyCategoryAmount { CategoryUid = query.Destination(transaction).Uid, Amount = -transaction.DefaultAmount });
                }
            }
            // The category filter runs after classification, so it selects by the category the
            // amount was booked on; a null list keeps every category.
            return amounts.Where(a => uids == null || uids.Contains(a.CategoryUid))
                .GroupBy(a => a.CategoryUid)
                .Select(g => new DailyCategoryAmount { CategoryUid = g.Key, Amount = g.Sum(a => a.Amount) })
                .ToList();
        }

        private static bool IsUnder(StatisticsQuery query, Category category, string categoryUid)
        {
            return category != null && (category.Uid == categoryUid || category.ParentUid == categoryUid);
        }

        private IEnumerable<Transaction> Flows(StatisticsQuery query, DateInterval interval, bool expenses, IEnumerable<string> accountsToFilter)
        {
            // The account side is the source for expenses and the destination for income.
            var accounts = accountsToFilter?.ToList();
            return query.Transactions(interval)
                .Where(t => expenses ? query.IsExpense(t) : query.IsIncome(t))
                .Where(t => StatisticsQuery.InFilter(expenses ? t.SourceUid : Repositories.TransactionRepository.Destination(t), accounts));
        }

        private OneValueStatistics Value(DateInterval interval, bool expenses, IEnumerable<string> accountsToFilter, Func<StatisticsQuery, Transaction, bool> filter)
        {
            // PeriodStartDate echoes the interval's inclusive start; Value is 0 when no flow
            // matches.
            var query = new StatisticsQuery(dbManager);
            return new OneValueStatistics
            {
                PeriodStartDate = interval.StartDateInclude,
                Value = Flows(query, interval, expenses, accountsToFilter).Where(t => filter(query, t)).Sum(t => t.DefaultAmount)
            };
        }
    }
}
