/*
 * Declares UI-facing category operations. Creates and updates take names, icons and amounts as
 * strings and report failures through optional error callbacks. There are also lookups for panels
 * and accounts, creation of base categories, reordering, deletion, expense colors keyed by
 * category uid, and marking categories free.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic.Categories
{
    public interface ICategoryUiController
    {
        List<Category> GetAll(bool withDeleted);

        Category Get(String uid);

        /// <summary>
        /// Returns IEnumerable, while the service-level type lookup returns a List.
        /// </summary>
        IEnumerable<Category> Get(CategoryType categoryType, bool withDeleted = false);

        IEnumerable<Category> GetForUIPanel(CategoryType panelType, bool withDeleted = false);

        Category GetFirstDefaultAccount(IEnumerable<String> uids);

        Category GetIncomeForLightIncomeTransaction();

        IEnumerable<Category> GetCategoriesForSourcePanel(Category source, Category destination);

        IEnumerable<Category> GetCategoriesForDestinationPanel(Category destination);

        /// <summary>
        /// Starting balances arrive as text and both default to "0". The bool result and the
        /// optional error callback are the only failure signals.
        /// </summary>
        bool CreateBaseCategories(string walletAmount = "0", string bankAmount = "0", Action<string> errorCallback = null);

        /// <summary>
        /// The limit amount is passed as a string; on failure the message goes to errorCallback if
        /// one is given.
        /// </summary>
        Category Create(CategoryType type, String name,
            String icon, String currencyId, String limitAmountStr, bool exceptFromBalance = false,
            bool defaultAccount = false, Action<string> errorCallback = null);

        /// <summary>
        /// The existing category is identified by uid; it returns the updated Category and reports
        /// errors through the optional callback.
        /// </summary>
        Category Update(CategoryType type, string uid, string name, string icon, string limitAmountStr,
            bool exceptFromBalance = false, Action<string> errorCallback = null);

        void UpdateOrders();

        void Delete(Category category, bool withTransactions);

        #region Category Color Methods

        /// <summary>
        /// Single-uid overload; the result maps a string key to an ExpenseColor.
        /// </summary>
        Dictionary<String, ExpenseColor> ColorForExpense(String categoryUId);

        /// <summary>
        /// categoryUIds defaults to null, so this overload can be called with no arguments.
        /// </summary>
        Dictionary<String, ExpenseColor> ColorForExpense(IEnumerable<String> categoryUIds = null);
        #endregion

        List<Category> Get(IEnumerable<String> uids);

        bool IsCategoryExists(string categoryId);

        /// <summary>
        /// Both arguments are optional here (null list, free = true), unlike the service method,
        /// which requires both.
        /// </summary>
        void SetCategoriesFree(List<Category> categories = null, bool free = true);
    }
}
