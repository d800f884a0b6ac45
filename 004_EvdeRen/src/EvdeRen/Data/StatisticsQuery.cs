using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Tags;

namespace EvdeRen.Data
{
    // Completed, not deleted transactions of a period with their categories and tags, for the statistics queries.
    // Amounts are the transactions' DefaultAmount (in the default currency).
    internal class StatisticsQuery
    {
        private readonly IDbManager dbManager;
        private Dictionary<string, Category> categories;
        private Dictionary<string, TagNew> tags;

        public StatisticsQuery(IDbManager dbManager)
        {
            this.dbManager = dbManager;
            categories = dbManager.Connection.Table<Category>().ToList().ToDictionary(c => c.Uid);
            tags = dbManager.Connection.Table<TagNew>().ToList().ToDictionary(t => t.Uid);
        }

        public Category Category(string uid)
        {
            return uid != null && categories.TryGetValue(uid, out var category) ? category : null;
        }

        public Category Root(Category category)
        {
            var parent = category == null ? null : Category(category.ParentUid);
            return parent ?? category;
        }

        public IEnumerable<TagNew> Tags(Transaction transaction)
        {
            return transaction.GetTagUIds().Where(tags.ContainsKey).Select(uid => tags[uid]);
        }

        // DateInterval's end fields are filled differently by its factory methods: the later of the two ends the period.
        public List<Transaction> Transactions(Evderen.Services.CommonLogic.Common.DateInterval interval)
        {
            var end = interval.EndDateInclude > interval.EndDateExclude ? interval.EndDateInclude : interval.EndDateExclude;
            return Transactions(interval.StartDateInclude, end);
        }

        public List<Transaction> Transactions(DateTime fromInclude, DateTime toExclude)
        {
            return dbManager.Connection.Table<Transaction>()
                .Where(t => !t.Deleted && t.Date >= fromInclude && t.Date < toExclude)
                .ToList()
                .Where(t => t.IsComplete != false)
                .ToList();
        }

        public bool IsExpense(Transaction transaction) => Destination(transaction)?.IsExpenseType == true;

        public bool IsIncome(Transaction transaction) => Source(transaction)?.IsIncomeType == true;

        public Category Source(Transaction transaction) => Category(transaction.SourceUid);

        public Category Destination(Transaction transaction) => Category(TransactionRepository.Destination(transaction));

        // The uid under which the category is counted for the filter: itself or its parent when listed
        // (an empty filter takes every category, counted under its root).
        public static string Match(Category category, ICollection<string> filter)
        {
            if (category == null)
            {
                return null;
            }
            if (filter == null || filter.Count == 0)
            {
                return string.IsNullOrEmpty(category.ParentUid) ? category.Uid : category.ParentUid;
            }
            if (filter.Contains(category.Uid))
            {
                return category.Uid;
            }
            return category.ParentUid != null && filter.Contains(category.ParentUid) ? category.ParentUid : null;
        }

        public static bool InFilter(string uid, ICollection<string> filter)
        {
            return filter == null || filter.Count == 0 || filter.Contains(uid);
        }

        public bool HasTag(Transaction transaction, ICollection<string> tagNames)
        {
            return tagNames == null || tagNames.Count == 0 || Tags(transaction).Any(t => tagNames.Contains(t.Name));
        }
    }
}
