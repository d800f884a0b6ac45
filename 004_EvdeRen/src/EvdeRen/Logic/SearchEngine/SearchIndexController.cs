/*
 * Keeps an in-memory index of transactions keyed by Uid, built from the repository on the first
 * search after construction or after DropIndex. Adding or deleting only patches an index that
 * already exists; before the build they do nothing, because the build reads the repository anyway.
 * Every access to the index goes through one lock. FindItemAsync runs the search on a thread-pool
 * task and invokes the callback on that thread, not on the caller's.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using EvdeRen.Data;

namespace EvdeRen.Logic.SearchEngine
{
    // In-memory search index of transactions (note, debtor/creditor, amounts), built from the repository on first use.
    public class SearchIndexController : ISearchIndexController
    {
        private readonly ITransactionRepository transactionRepository;
        private readonly object lockObject = new object();
        private Dictionary<string, SearchableItem> index;

        public SearchIndexController(ITransactionRepository transactionRepository)
        {
            this.transactionRepository = transactionRepository;
        }

        public void AddTransaction(Transaction transaction)
        {
            if (transaction == null)
            {
                return;
            }

            lock (lockObject)
            {
                if (index != null)
                {
                    // Indexing by Uid means a transaction that is added again replaces its earlier
                    // entry instead of duplicating it.
                    index[transaction.Uid] = ToItem(transaction);
                }
            }
        }

        public void DeleteTransction(Transaction transaction)
        {
            lock (lockObject)
            {
                index?.Remove(transaction.Uid);
            }
        }

        public void DropIndex()
        {
            lock (lockObject)
            {
                // Setting the index to null forces the next Find to rebuild it from the
                // repository.
                index = null;
            }
        }

        public void FindItemAsync(string filterText, Action<List<SearchableItem>> callback)
        {
            Task.Run(() => callback?.Invoke(Find(filterText)));
        }

        private List<SearchableItem> Find(string filterText)
        {
            var filter = (filterText ?? string.Empty).Trim();
            lock (lockObject)
            {
                if (index == null)
                {
                    // ToDictionary needs unique Uids and throws ArgumentException on a duplicate.
                    index = transactionRepository.GetAll(false)
                        .ToDictionary(t => t.Uid, ToItem);
                }

                // An empty or whitespace filter returns every item. Otherwise matching is a
                // case-insensitive substring search under the current culture, with the newest
                // date first.
                return index.Values
                    .Where(i => filter.Length == 0 || i.Text.IndexOf(filter, StringComparison.CurrentCultureIgnoreCase) >= 0)
                    .OrderByDescending(i => i.Date)
                    .ToList();
            }
        }

        private static SearchableItem ToItem(Transaction transaction)
        {
            // Null or empty parts are skipped, so no double spaces appear. Amounts use invariant
            // formatting, so a search for "12.5" matches while "12,5" does not.
            var text = string.Join(" ", new[]
            {
                transaction.Note,
                transaction.DebtorCreditor,
                transaction.SourceAmount.ToString(CultureInfo.InvariantCulture),
                transaction.DestinationAmount.ToString(CultureInfo.InvariantCulture),
            }.Where(s => !string.IsNullOrEmpty(s)));

            return new SearchableItem { TransactionUid = transaction.Uid, Date = transaction.Date, Text = text };
        }
    }
}
