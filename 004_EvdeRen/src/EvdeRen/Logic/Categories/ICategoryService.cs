/*
 * Declares category data operations: lookup by uid, by type or by a list of uids, plus insert,
 * update, delete and reorder. It also recalculates amounts for a period from the transactions
 * passed in.
 */
using System.Collections.Generic;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic.Categories
{
    public interface ICategoryService
    {
        bool IsCategoryExists(string categoryId);

        Category Get(string uid);

        /// <summary>
        /// withDeleted defaults to false here, while GetAll below requires it to be passed.
        /// </summary>
        List<Category> Get(CategoryType type, bool withDeleted = false);

        List<Category> Get(IEnumerable<string> uids);

        List<Category> GetAll(bool withDeleted, bool withSubCategories = true);

        /// <summary>
        /// Returns a Category rather than void, so callers take the result of the insert from the
        /// return value.
        /// </summary>
        Category InsertCategory(Category category);

        /// <summary>
        /// withTransactions has no default, so every caller must choose explicitly.
        /// </summary>
        void Delete(Category category, bool withTransactions);

        void Update(Category category);

        void Update(IEnumerable<Category> categories);

        bool UpdateOrders();

        /// <summary>
        /// Works only on the transactions supplied for the given period length; it does not take a
        /// date range.
        /// </summary>
        void RecalculateAmountsInPeriod(DurationOfPeriod periodDuration, IEnumerable<Transaction> periodTransactions);

        void SetCategoriesFree(IEnumerable<Category> categories, bool free);

        /// <summary>
        /// Marked Obsolete, so the compiler warns at each use; its message points to the migration.
        /// </summary>
        [System.Obsolete("Method is using in Migration. Use LinkingService for sms feature")]
        List<Category> GetCategoriesWithBanks();
    }
}
