using System.Collections.Generic;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Класс который определяет принцип фильтрации транзакций по счетам
    /// </summary>
    public class AccountFilter : IAccountFilter
    {
        /// <summary>
        /// Accounts are kept in the order they were added. Adding never checks for membership, so
        /// an account added twice stays selected until both copies are removed.
        /// </summary>
        private readonly List<Category> _selectedAccounts;


        /// <summary>
        /// Возвращяет признак допустимости применения фильтра по аккаунтам
        /// </summary>
        public bool IsAccountFilterApplied { get; protected set; }

        /// <summary>
        /// Возвращяет запрос на создание коллекции счетов для WHERE IN
        /// </summary>
        public IEnumerable<Category> SelectedAccounts { get { return IsAccountFilterApplied ? _selectedAccounts : null; } }

        /// <summary>
        /// Создает экземпляр класса AccountFilter
        /// </summary>
        public AccountFilter()
        {
            _selectedAccounts = new List<Category>();
            IsAccountFilterApplied = false;
        }

        /// <summary>
        /// Добавляет счет в коллекцию счетов для фильтрации
        /// </summary>
        /// <param name="account">Счет, который добавляется в коллекцию для фильтра</param>
        public void AddAccountToFilter(Category account)
        {
            Validate(account);
            AddToAccountCollection(account);
        }

        /// <summary>
        /// Добавляет список счетов в коллекцию счетов для фильтрации
        /// </summary>
        /// <param name="accounts">Счета в которые добавляются в коллекцию для фильтра</param>
        public void AddAccountRangeToFilter(IEnumerable<Category> accounts)
        {
            // Every category is validated before any is added, so one invalid entry leaves the
            // collection unchanged. The sequence is enumerated twice, once here and once by
            // AddRange, so it must give the same items both times.
            foreach (var category in accounts)
            {
                Validate(category);
            }

            // Even an empty range switches the filter on and raises the change event.
            AddToAccountCollection(accounts);
        }

        /// <summary>
        /// Удаляет счет из коллекции счетов для фильтрации
        /// </summary>
        /// <param name="account">Счет, который удаляется из коллекции для
        /// фильтрации</param>
        public void TryRemoveAccountFromFilter(Category account)
        {
            Validate(account);
            RemoveFromAccountCollection(account);
        }

        /// <summary>
        /// Проверяет наличие счета в коллекции счетов для фильтрации
        /// </summary>
        /// <param name="account">Проверяемый счет</param>
        /// <returns>Результат проверки</returns>
        public bool IsFilterContainsAccount(Category account)
        {
            Validate(account);
            
            //accountuid must not be checked, because fiter object must only contain account objects
            return _selectedAccounts.Contains(account);
        }

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event System.Action SelectedAccountsChanged = () => {};

        /// <summary>
        /// Сбрасывает фильтр по счетам на все счета
        /// </summary>
        public void ResetAccountFilter()
        {
            _selectedAccounts.Clear();
            IsAccountFilterApplied = false;
            SelectedAccountsChanged(); 
        }

        private void AddToAccountCollection(Category account)
        {
            _selectedAccounts.Add(account);
            IsAccountFilterApplied = true;
            SelectedAccountsChanged();
        }

        private void AddToAccountCollection(IEnumerable<Category> accounts)
        {
            _selectedAccounts.AddRange(accounts);
            IsAccountFilterApplied = true;
            SelectedAccountsChanged();
        }

        private void RemoveFromAccountCollection(Category account)
        {
            // The event fires only when an account was actually removed. Removing the last account
            // does not clear IsAccountFilterApplied; only ResetAccountFilter does that.
            if (_selectedAccounts.Remove(account))
            {
                SelectedAccountsChanged();
            }
        }

        /// <summary>
        /// Anything other than an Expense or Income category counts as an account. Null throws
        /// ArgumentNullException without a parameter name.
        /// </summary>
        private static void Validate(Category account)
        {
            if (account == null)
            {
                throw new System.ArgumentNullException();
            }

            if (account.CategoryType == CategoryType.Expense ||
                account.CategoryType == CategoryType.Income)
            {
                throw new System.ArgumentException("Category is not an account");
            }
        }
    }
}
