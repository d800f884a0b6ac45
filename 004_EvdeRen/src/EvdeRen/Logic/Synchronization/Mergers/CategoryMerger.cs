/*
 * Applies a batch of categories received during synchronization to the local repository, inserting
 * new ones and updating known ones while keeping locally held amounts. Merge handles each item in
 * its own try block, so a failing item is reported and the rest still run. After the loop it
 * clears cash-flow data if any update changed ExceptFromBalance. When the batch is not empty it
 * then renumbers the Order of top-level categories within each group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Exceptions;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Enums;
using global::Logic.Categories;
using global::Logic.CashFlow;

namespace Evderen.Logic.Synchronization.Mergers
{
    public class CategoryMerger : IMerger<Category>
    {
        private readonly ICategoryRepository categoryRepository;
        private readonly ILogger logger;
        private readonly ISettingsService settingsService;
        private readonly IUpdatedCategoryPool updatedCategoryPool;
        private readonly ICashFlowService cashFlowService;

        public CategoryMerger(ICategoryRepository categoryRepository, ISettingsService settingsService, ILogger logger,
            IUpdatedCategoryPool updatedCategoryPool, ICashFlowService cashFlowService)
        {
            this.cashFlowService = cashFlowService;
            this.updatedCategoryPool = updatedCategoryPool;
            this.categoryRepository = categoryRepository;
            this.settingsService = settingsService;
            this.logger = logger;
        }

        public void Merge(IEnumerable<Category> entities, Action itemProcessedCallback = null)
        {
            var isRecalculateCashFlow = false;
            foreach (var entry in entities)
            {
                try
                {
                    // Entries without a Uid cannot be matched or stored, so they are skipped
                    // without raising the callback.
                    if (entry == null || String.IsNullOrWhiteSpace(entry.Uid))
                        continue;
                    
                    // B2C categories end up with a zero limit whatever the incoming value, because
                    // the existing-category branch below does not restore the limit for them.
                    if (entry.CategoryType == CategoryType.B2CType)
                        entry.LimitAmount = decimal.Zero;

                    if (categoryRepository.Exists(entry.Uid))
                    {
                        var existingCategory = categoryRepository.Get(entry.Uid);
                        // Local values win over incoming ones: Amount always, and for account,
                        // account Ver2 and B2B types the limit as well.
                        entry.Amount = existingCategory.Amount;
                        if (entry.CategoryType == CategoryType.AccountType || entry.CategoryType == CategoryType.B2BType || entry.CategoryType == CategoryType.AccountTypeVer2)
                            entry.LimitAmount = existingCategory.LimitAmount;

                        // Accumulates with |=, so one changed flag anywhere in the batch is enough
                        // to trigger the single Clear after the loop.
                        isRecalculateCashFlow |= entry.ExceptFromBalance != existingCategory.ExceptFromBalance;
                        entry.Free = existingCategory.Free;
                        entry.UpdatePeriodizedLimitAmount(settingsService.DurationOfPeriod);
                        categoryRepository.Update(entry);
                    }
                    else
                    {
                        #region Create new

                        // A new category flagged DeletedWithTransactions is not inserted, yet if
                        // it has no parent its Uid is still added to the updated pool below.
                        if (!entry.DeletedWithTransactions)
                        {
                            if (entry.IsAccountType)
                                entry.LimitAmount = decimal.Zero;
                            entry.UpdatePeriodizedLimitAmount(settingsService.DurationOfPeriod);
                            categoryRepository.Insert(entry);
                        }

                        #endregion
                    }

                    if (string.IsNullOrEmpty(entry.ParentUid))
                        updatedCategoryPool.Add(entry.Uid);
                    
                    itemProcessedCallback.SafeRaise();
                }
                catch (Exception exception)
                {
                    logger.Report(new SynchronizationMergeException(exception.Message));
                }
            }

            if (isRecalculateCashFlow)
                cashFlowService.Clear();

            // An empty batch leaves all orders untouched.
            if (entities.Any())
                FixCategoriesOrders();
        }

        /// <summary>
        /// Renumbers top-level income, account and expense categories to 0..n-1 within each group
        /// while keeping their relative Order, so orders 3, 7 and 10 become 0, 1 and 2. OrderBy is
        /// stable, so equal orders keep repository order.
        /// </summary>
        private void FixCategoriesOrders()
        {
            var categories = categoryRepository.GetAllExcludeDeleted();
            var groupedCategories = new Dictionary<string, Category[]>();

            groupedCategories["income"] = categories
                .Where(c => c.IsIncomeType && !c.IsParentExists)
                .OrderBy(c => c.Order)
                .ToArray();
            
            groupedCategories["account"] = categories
                .Where(c => c.IsAccountType && !c.IsParentExists)
                .OrderBy(c => c.Order)
                .ToArray();
            
            groupedCategories["expense"] = categories
                .Where(c => c.IsExpenseType && !c.IsParentExists)
                .OrderBy(c => c.Order)
                .ToArray();

            foreach (var group in groupedCategories)
            {
                for (var i = 0; i < group.Value.Length; i++)
                {
                    group.Value[i].Order = i;
                }
            }

            // The loop above changes Order only on the loaded objects and writes nothing to the
            // repository itself.
            categoryRepository.UpdateOrders();
        }
    }
}
