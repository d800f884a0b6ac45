/*
 * Keeps category balances in step with transactions. For one transaction it loads the source and
 * destination categories, adjusts their Amount or LimitAmount, and refreshes their periodized
 * limits. It then saves them and records the top-level ones in an updated-category pool.
 * UpdateDeletedCategories replays each complete transaction of a deleted category with negated
 * amounts, so one code path both applies and reverses a transaction.
 */
using EvdeRen.Data;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Enums;
using System;
using System.Collections.Generic;
using Logic.CashFlow;

namespace Logic.Categories
{
    public class CategoryAmountManager : ICategoryAmountManager
    {
        private readonly ICashFlowService cashFlowService;
        private readonly IBudgetingPeriodService budgetingPeriodsService;
        private readonly ISettingsService settingsService;
        private readonly ICategoryRepository categoryRepository;
        private readonly IUpdatedCategoryPool updatedCategoryPool;
        private readonly ITransactionRepository transactionRepository;

        public CategoryAmountManager(ICashFlowService cashFlowService,
            IBudgetingPeriodService budgetingPeriodsService,
            ISettingsService settingsService,
            ICategoryRepository categoryRepository,
            ITransactionRepository transactionRepository,
            IUpdatedCategoryPool updatedCategoryPool)
        {
            this.transactionRepository = transactionRepository;
            this.updatedCategoryPool = updatedCategoryPool;
            this.categoryRepository = categoryRepository;
            this.settingsService = settingsService;
            this.budgetingPeriodsService = budgetingPeriodsService;
            this.cashFlowService = cashFlowService;
        }

        /// <summary>
        /// A null or blank sourceUid means the money arrives without a source category.
        /// destinationUid must resolve to a category, because its properties are read without a
        /// null check.
        /// </summary>
        public void UpdateCategoriesForTransaction(long dateTicks, string sourceUid, string destinationUid, decimal srcAmount, decimal dstAmount)
        {
            var date = new DateTime(dateTicks);
            var currentPeriod = budgetingPeriodsService.GetCurrentPeriod(settingsService.DurationOfPeriod, settingsService.PeriodStartsAt);

            var sourceCategory = string.IsNullOrWhiteSpace(sourceUid) ? null : categoryRepository.Get(sourceUid);
            var destinationCategory = categoryRepository.Get(destinationUid);

            // Amounts are booked on the parent when the destination is a subcategory, so a
            // transaction into a child category raises the parent's Amount.
            if (!string.IsNullOrEmpty(destinationCategory.ParentUid))
            {
                destinationCategory = categoryRepository.Get(destinationCategory.ParentUid);
            }

            // With no source, the destination is raised by dstAmount whatever the date or category
            // type, and the cash flow is left untouched.
            if (sourceCategory == null)
            {
                destinationCategory.Amount += dstAmount;
            }
            else
            {
                UpdateCategoriesForTransaction(sourceCategory, destinationCategory, srcAmount, dstAmount, date, currentPeriod);
                sourceCategory.UpdatePeriodizedLimitAmount(settingsService.DurationOfPeriod);
            }

            destinationCategory.UpdatePeriodizedLimitAmount(settingsService.DurationOfPeriod);
            // sourceCategory may be null here; UpdateCategories skips null entries.
            UpdateCategories(new[] { sourceCategory, destinationCategory });
        }

        private void UpdateCategoriesForTransaction(Category source, Category destination, decimal srcAmount, decimal dstAmount, DateTime date, Evderen.Services.CommonLogic.Common.DateInterval currentPeriod)
        {
            // If either side is excluded from the balance, the whole cash flow is cleared.
            // Otherwise only Remove is called with the transaction date.
            if (source.ExceptFromBalance || destination.ExceptFromBalance)
            {
                cashFlowService.Clear();
            }
            else
            {
                cashFlowService.Remove(date);
            }

            // Compares calendar dates only, so the time of day of the transaction plays no part.
            var isInCurrentPeriod = date.Date >= currentPeriod.StartDateInclude && date.Date <= currentPeriod.EndDateExclude;

            // For a limit-expense destination, the source's LimitAmount grows by srcAmount instead
            // of its Amount changing, and the period check is skipped.
            if (destination.CategoryType == CategoryType.LimitExpense)
            {
                source.LimitAmount += srcAmount;
                destination.Amount += dstAmount;
                return;
            }

            // Account-type sides always move, while other categories move only for transactions in
            // the current period. An income source grows by srcAmount and any other source
            // shrinks, so spending 50 from an account lowers it by 50.
            if (source.IsAccountType || isInCurrentPeriod)
            {
                source.Amount += source.IsIncomeType ? srcAmount : -srcAmount;
            }

            if (destination.IsAccountType || isInCurrentPeriod)
            {
                destination.Amount += dstAmount;
            }
        }

        /// <summary>
        /// Only transactions with IsComplete set are reversed. Negating both amounts makes the
        /// forward path undo the original effect, so a transfer of 30 is replayed as -30.
        /// </summary>
        public void UpdateDeletedCategories(Category deletedCategory, IList<Transaction> transactionsToDelete)
        {
            foreach (var transaction in transactionsToDelete)
            {
                if (transaction.IsComplete.Value)
                {
                    // The deleted category goes on whichever side it held, and the other side
                    // keeps the transaction's own uid.
                    if (transaction.SourceUid == deletedCategory.Uid)
                    {
                        UpdateCategoriesForTransaction(transaction.Date.Ticks, deletedCategory.Uid, transaction.DestinationUidVer2, -transaction.SourceAmount, -transaction.DestinationAmount);
                    }
                    else
                    {
                        UpdateCategoriesForTransaction(transaction.Date.Ticks, transaction.SourceUid, deletedCategory.Uid, -transaction.SourceAmount, -transaction.DestinationAmount);
                    }
                }
            }
        }

        /// <summary>
        /// Every non-null category is persisted, but only top-level ones (those with no ParentUid)
        /// are added to the updated-category pool.
        /// </summary>
        private void UpdateCategories(IEnumerable<Category> categories)
        {
            foreach (var category in categories)
            {
                if (category != null)
                {
                    categoryRepository.Update(category);
                    if (String.IsNullOrEmpty(category.ParentUid))
                    {
                        updatedCategoryPool.Add(category.Uid);
                    }
                }
            }
        }
    }
}
