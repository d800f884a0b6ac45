/*
 * Maintains a search index over transactions. Single transactions are added or deleted, and
 * DropIndex clears the whole index. FindItemAsync returns nothing itself and delivers the matching
 * SearchableItem list to its callback.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;

namespace EvdeRen.Logic.SearchEngine
{
    public interface ISearchIndexController
    {
        void AddTransaction(Transaction transaction);

        void DeleteTransction(Transaction transaction);

        void DropIndex();

        void FindItemAsync(string filterText, Action<List<SearchableItem>> callback);
    }
}
