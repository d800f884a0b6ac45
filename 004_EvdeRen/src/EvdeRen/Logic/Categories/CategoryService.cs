/*
 * Reads and writes categories through ICategoryRepository. Every user-level change (insert,
 * update, delete, free flag) also records the category's uid in IUpdatedCategoryPool, and most of
 * those changes stamp the category with the current UTC ticks. RecalculateAmountsInPeriod instead
 * writes computed period totals straight to the repository, adding no pool entry and no timestamp.
 * List queries go through GetAll, so their results come back ordered by Order.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Logic.Categories;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic.Categories
{
    public class CategoryService : ICategoryService
    {
        private readonly ICategoryRepository categoryRepository;
        private readonly IDateTimeService dateTimeService;
        private readonly IUpdatedCategoryPool updatedCategoryPool;

        public CategoryService(ICategoryRepository categoryRepository, IDateTimeService dateTimeService, IUpdatedCategoryPool updatedCategoryPool)
        {
            this.categoryRepository = categoryRepository;
            this.dateTimeService = dateTimeService;
            this.updatedCategoryPool = updatedCategoryPool;
        }

        public bool IsCategoryExists(string categoryId)
        {
            // An empty id returns false without querying the repository.
            return !string.IsNullOrEmpty(categoryId) && categoryRepository.Exists(categoryId);
        }

        public Category Get(string uid)
        {
            return string.IsNullOrEmpty(uid) ? null : categoryRepository.Get(uid);
        }

        public List<Category> Get(CategoryType type, bool withDeleted = false)
        {
            // Because this filters GetAll, subcategories are included and the result is sorted by
            // Order.
            return GetAll(withDeleted).Where(c => c.CategoryType == type).ToList();
        }

        public List<Category> Get(IEnumerable<string> uids)
        {
            // Null uids give an empty set and so an empty list. Deleted categories are included,
            // and the repository's order is kept.
            var set = new HashSet<string>(uids ?? Enumerable.Empty<string>());
            return categoryRepository.GetAll().Where(c => set.Contains(c.Uid)).ToList();
        }

        public List<Category> GetAll(bool withDeleted, bool withSubCategories = true)
        {
            IEnumerable<Category> categories = withDeleted ? categoryRepository.GetAll() : categoryRepository.GetAllExcludeDeleted();
            // Without subcategories, only top-level categories (those with no ParentUid) remain.
            if (!withSubCategories)
            {
                categories = categories.Where(c => string.IsNullOrEmpty(c.ParentUid));
            }

            return categories.OrderBy(c => c.Order).ToList();
        }

        public Category InsertCategory(Category category)
        {
            // A timestamp of 0 counts as unset, so a category that arrives already stamped keeps
            // its stamp.
            if (category.Timestamp == 0)
            {
                category.Timestamp = dateTimeService.UtcTicks;
            }

            categoryRepository.Insert(category);
            updatedCategoryPool.Add(category.Uid);
            return category;
        }

        public void Delete(Category category, bool withTransactions)
        {
            // The passed object is marked deleted even when the repository's stored copy is the
            // one that gets written.
            category.Deleted = true;
            // The stored copy is preferred, with the given object as fallback. Only direct
            // children that are not already deleted follow it; grandchildren are not reached.
            // Concat is lazy, so the children are queried only after the parent has been updated.
            var toDelete = new[] { categoryRepository.Get(category.Uid) ?? category }
                .Concat(categoryRepository.GetAllExcludeDeleted().Where(c => c.ParentUid == category.Uid));
            foreach (var item in toDelete)
            {
                item.Deleted = true;
                item.DeletedWithTransactions = withTransactions;
                // Each item reads the clock separately, so the stamps can differ slightly.
                item.Timestamp = dateTimeService.UtcTicks;
                categoryRepository.Update(item);
                updatedCategoryPool.Add(item.Uid);
            }
        }

        public void Update(Category category)
        {
            // Every update re-stamps the category, so Timestamp reflects the last local change.
            category.Timestamp = dateTimeService.UtcTicks;
            categoryRepository.Update(category);
            updatedCategoryPool.Add(category.Uid);
        }

        public void Update(IEnumerable<Category> categories)
        {
            foreach (var category in categories)
            {
                Update(category);
            }
        }

        public bool UpdateOrders()
        {
            // Always reports true, whatever the repository did.
            categoryRepository.UpdateOrders();
            return true;
        }

        public void RecalculateAmountsInPeriod(DurationOfPeriod periodDuration, IEnumerable<Transaction> periodTransactions)
        {
            // Deleted transactions and those explicitly marked incomplete are left out. A null
            // IsComplete still counts.
            var transactions = periodTransactions.Where(t => !t.Deleted && t.IsComplete != false).ToList();
            var categories = categoryRepository.GetAllExcludeDeleted();
            // Maps each category uid to its top-level uid, and a top-level category maps to
            // itself. For example, child "C" with parent "P" maps to "P", so amounts booked to C
            // roll up into P.
            var parents = categories.ToDictionary(c => c.Uid, c => string.IsNullOrEmpty(c.ParentUid) ? c.Uid : c.ParentUid);

            // goals keep what was put into them across periods: only incomes and expenses count the period's amount
            foreach (var category in categories.Where(c => string.IsNullOrEmpty(c.ParentUid) && (c.IsIncomeType || c.CategoryType == CategoryType.Expense)))
            {
                // Income categories sum SourceAmount over transactions whose source rolls up to
                // them, and expense categories sum DestinationAmount by destination. For example,
                // expense P with 10 booked to P and 5 to its child C gets Amount 15.
                category.Amount = category.IsIncomeType
                    ? transactions.Where(t => ParentOf(parents, t.SourceUid) == category.Uid).Sum(t => t.SourceAmount)
                    : transactions.Where(t => ParentOf(parents, Destination(t)) == category.Uid).Sum(t => t.DestinationAmount);
                category.UpdatePeriodizedLimitAmount(periodDuration);
                // This write goes straight to the repository, without a new timestamp and without
                // a pool entry.
                categoryRepository.Update(category);
            }
        }

        public void SetCategoriesFree(IEnumerable<Category> categories, bool free)
        {
            foreach (var category in categories)
            {
                // Only the Free flag changes here. Timestamp is left as it is, but the uid still
                // goes to the pool.
                category.Free = free;
                categoryRepository.Update(category);
                updatedCategoryPool.Add(category.Uid);
            }
        }

        public List<Category> GetCategoriesWithBanks()
        {
            // Non-deleted categories linked to a bank, ordered by Order.
            return GetAll(false).Where(c => !string.IsNullOrEmpty(c.BankUid)).ToList();
        }

        private static string ParentOf(Dictionary<string, string> parents, string uid)
        {
            string parent;
            // A null uid, or one not among the non-deleted categories, is returned unchanged. Such
            // a transaction then counts only toward a top-level category with that exact uid.
            return uid != null && parents.TryGetValue(uid, out parent) ? parent : uid;
        }

        private static string Destination(Transaction transaction)
        {
            // DestinationUidVer2 wins when set, and older records without it fall back to
            // DestinationUid.
            return string.IsNullOrEmpty(transaction.DestinationUidVer2) ? transaction.DestinationUid : transaction.DestinationUidVer2;
        }
    }
}
