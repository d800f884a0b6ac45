/*
 * Applies a server sync response to the local database and settings. Handle first merges
 * categories, tags, category-tag bindings, transactions and repeating transactions inside one
 * database transaction. It removes the local transactions of categories the server reports as
 * deleted together with their transactions. It then merges the period and currency settings, and
 * only after that stores the local and server sync timestamps. Merge progress is reported to the
 * event bus through the ItemProcessed callback, which shares two counters with MergeEntities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Data.CashFlow;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic.Services;
using Evderen.Logic.Synchronization.Mergers;
using Evderen.Services.CommonLogic.Enums;
using Logic.EventBus;
using Logic.Categories;
using Proto;

namespace EvdeRen.Logic.Synchronization;

public class SyncHandler : ISyncHandler
{
    /// <summary>
    /// Progress counters: the expected total and the number of merge callbacks so far, both reset
    /// at the start of every MergeEntities run.
    /// </summary>
    private int _itemsToProcess;
    private int _itemsProcessed;
    private readonly ISettingsService settingsService;
    private readonly IBudgetController budgetController;
    private readonly IDbManager dbManager;
    private readonly IMerger<Category> categoryMerger;
    private readonly IMerger<Transaction> transactionMerger;
    private readonly IMerger<TagNew> tagMerger;
    private readonly IEventBus eventBus;
    private readonly ITransactionRepository transactionRepository;
    private readonly ICurrencyService currencyService;
    private readonly IRecurringTransactionRepository reccuringRepository;
    private readonly ICategoryAmountManager amountManager;
    private readonly ILogger logger;
    private readonly ICashFlowRepository cashFlowRepository;
    private readonly IMerger<RepeatingTransaction> repeatingMerger;
    private readonly IProtoConverter protoConverter;
    private readonly IMerger<CategoryTagBinding> categoryTagBindingMerger;
    private readonly ITagFavoriteRepository tagFavoriteRepository;
    private readonly ITagRepositoryNew tagRepositoryNew;

    public SyncHandler(
        IDbManager dbManager, 
        ISettingsService settingsService, 
        IBudgetController budgetController,
        IMerger<Category> categoryMerger,
        IMerger<Transaction> transactionMerger,
        IMerger<TagNew> tagMerger,
        IMerger<RepeatingTransaction> repeatingMerger,
        IMerger<CategoryTagBinding> categoryTagBindingMerger,
        IEventBus eventBus,
        ITransactionRepository transactionRepository,
        ICurrencyService currencyService,
        IRecurringTransactionRepository reccuringRepository,
        ICategoryAmountManager amountManager,
        ILogger logger,
        ICashFlowRepository cashFlowRepository,
        IProtoConverter protoConverter,
        ITagFavoriteRepository tagFavoriteRepository,
        ITagRepositoryNew tagRepositoryNew)
    {
        this.tagRepositoryNew = tagRepositoryNew;
        this.tagFavoriteRepository = tagFavoriteRepository;
        this.categoryTagBindingMerger = categoryTagBindingMerger;
        this.protoConverter = protoConverter;
        this.repeatingMerger = repeatingMerger;
        this.cashFlowRepository = cashFlowRepository;
        this.logger = logger;
        this.amountManager = amountManager;
        this.reccuringRepository = reccuringRepository;
        this.currencyService = currencyService;
        this.transactionRepository = transactionRepository;
        this.eventBus = eventBus;
        this.tagMerger = tagMerger;
        this.transactionMerger = transactionMerger;
        this.categoryMerger = categoryMerger;
        this.dbManager = dbManager;
        this.budgetController = budgetController;
        this.settingsService = settingsService;
    }

    /// <summary>
    /// The two timestamps are written only after merging and settings have finished without
    /// throwing, so a failed merge leaves the previous sync points in place.
    /// </summary>
    public void Handle(SyncResult response, long localSyncTimestamp)
    {
        MergeEntities(
            response.CategoriesList.ToList(),
            response.TransactionsList.ToList(),
            response.TagsNewList.ToList(),
            response.RepeatingsList.ToList(),
            response.CategoryTagBindingList.ToList(),
            localSyncTimestamp);

        MergeSettings(response);

        settingsService.LocalSyncTimestamp = localSyncTimestamp;
        settingsService.ServerSyncTimestamp = response.LastSyncTimestamp;
        
        Console.WriteLine("!!!!!THIS IS SYNC BITCH!!!!!! Server send updates to TS {0}", new DateTime(settingsService.ServerSyncTimestamp));
    }

    /// <summary>
    /// Does nothing when the response carries no settings block. Each field is applied only when it
    /// is present and differs from the local value.
    /// </summary>
    private void MergeSettings(SyncResult response)
    {
        if (response.HasSettings)
        {
            var settings = response.Settings;
            // Collects changes to duration and period start so the periodized limits are
            // recalculated at most once, even when both change in one response.
            bool budgetNeedToBeRecalculated = false;

            if (settings.HasDurationOfPeriod)
            {
                // The proto field is cast straight to the DurationOfPeriod enum, so the server's
                // numbering must match the enum's values.
                var durationOfPeriod = (DurationOfPeriod)settings.DurationOfPeriod;
                if (durationOfPeriod != settingsService.DurationOfPeriod)
                {
                    settingsService.DurationOfPeriod = durationOfPeriod;
                    budgetNeedToBeRecalculated = true;
                }
            }

            if (settings.HasPeriodStartsAt)
            {
                // PeriodStartsAt arrives as DateTime ticks.
                var newStartPeriod = new DateTime(settings.PeriodStartsAt);
                if (newStartPeriod != settingsService.PeriodStartsAt)
                {
                    settingsService.PeriodStartsAt = newStartPeriod;
                    budgetNeedToBeRecalculated = true;
                }
            }

            if (budgetNeedToBeRecalculated)
            {
                budgetController.RecalculatePeriodizedLimits();
            }

            if (settings.HasDefaultCurrency)
            {
                var serverDefaultCurrency = settings.DefaultCurrency;
                // The old code is read before it is overwritten, because FixDefaultAmounts needs
                // both the previous and the new currency to convert the stored amounts.
                var selfDefaultCurrency = currencyService.DefaultCurrencyCode;
                if (!serverDefaultCurrency.Equals(selfDefaultCurrency))
                {
                    currencyService.DefaultCurrencyCode = serverDefaultCurrency;
                    transactionRepository.FixDefaultAmounts(selfDefaultCurrency, serverDefaultCurrency);
                    // Cash flow records are cleared after the amounts are converted, then the
                    // budget is rebuilt from the converted data.
                    cashFlowRepository.Clear();
                    budgetController.UpdateBudget();
                }
            }
        }
    }

    private void MergeEntities(List<CategoryProto> serverCategories, 
        List<TransactionProto> serverTransactions, 
        List<TagNewProto> serverTags, 
        List<RepeatingProto> serverRepeatings,
        List<CategoryTagBindingProto> serverCategoryTagBindings,
        long localSyncTimestamp)
    {
        // Each category and each transaction counts twice. Example: 3 categories and 5
        // transactions give 3*2 + 5*2 = 16, so each callback adds 6.25 percent.
        _itemsToProcess = serverCategories.Count * 2 + serverTransactions.Count * 2;
        _itemsProcessed = 0;

        dbManager.BeginTransaction();
        // Categories are sorted by their Order value before merging and materialized into an
        // array, because the same array is read again below to find deleted ones.
        var categories = serverCategories
            .Select(protoConverter.ToObject)
            .OrderBy(c => c.Order)
            .ToArray();
        categoryMerger.Merge(categories, ItemProcessed);

        var tags = serverTags.Select(protoConverter.ToObject);
        tagMerger.Merge(tags, ItemProcessed);

        var categoryTagBindings = serverCategoryTagBindings.Select(protoConverter.ToObject);
        categoryTagBindingMerger.Merge(categoryTagBindings, ItemProcessed);

        var transactions = serverTransactions.Select(protoConverter.ToObject).ToArray();
        Console.WriteLine($"!!!!!THIS IS SYNC !!!!!! transactions received {transactions.Count()} ");
        transactionMerger.Merge(transactions, ItemProcessed);

        // Evaluated only after the transaction merge, so transactions received in this same
        // response for such a category are removed as well.
        var deletedCategories = categories.Where(c => c.Deleted == true && c.DeletedWithTransactions == true);
        ProcessTransactionsFromDeleted(deletedCategories);

        var reccurings = serverRepeatings.Select(protoConverter.ToObject).ToArray();
        // Passed a null callback, so merging repeating transactions does not move the progress.
        repeatingMerger.Merge(reccurings, null);

        // Commit is reached only when every merge above has returned; an exception skips it.
        dbManager.CommitTransaction();
    }

    /// <summary>
    /// Progress is a percentage of _itemsToProcess; e.g. the 4th call out of 16 sends 25.
    /// </summary>
    private void ItemProcessed()
    {
        _itemsProcessed++;
        var progress = (float) _itemsProcessed / _itemsToProcess * 100;
        eventBus.ProgressChanged(progress);
    }

    /// <summary>
    /// For each category the server deleted together with its transactions, removes its local
    /// transactions and recurring transactions and passes the removed transactions to the amount
    /// manager.
    /// </summary>
    private void ProcessTransactionsFromDeleted(IEnumerable<Category> deletedCategories)
    {
        foreach (var category in deletedCategories)
        {
            // MinValue to MaxValue covers every date, so all of the category's transactions are
            // fetched. The list is kept for the amount update after the deletion.
            var transactionsWithCurrentDeletedCategory =
                transactionRepository.GetForCategories(new List<string> {category.Uid}, DateTime.MinValue,
                    DateTime.MaxValue);

            // Categories without local transactions are skipped entirely, including the recurring
            // deletion and the amount update.
            if (transactionsWithCurrentDeletedCategory != null && transactionsWithCurrentDeletedCategory.Any())
            {
                transactionRepository.DeleteForCategory(category.Uid);
                reccuringRepository.DeleteForCategory(category.Uid);

                amountManager.UpdateDeletedCategories(category, transactionsWithCurrentDeletedCategory);
            }
        }
    }
}
