/*
 * Declares a set of selected accounts used as a filter. Accounts can be added singly or in a
 * range, removed, tested for membership and reset, and a SelectedAccountsChanged event is exposed.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public interface IAccountFilter
    {
        event Action SelectedAccountsChanged;

        Boolean IsAccountFilterApplied { get; }

        IEnumerable<Category> SelectedAccounts { get; }

        void AddAccountToFilter(Category account);

        void AddAccountRangeToFilter(IEnumerable<Category> accounts);

        /// <summary>
        /// Returns void, so the caller is not told whether the account was present.
        /// </summary>
        void TryRemoveAccountFromFilter(Category account);

        Boolean IsFilterContainsAccount(Category account);

        void ResetAccountFilter();
    }
}
