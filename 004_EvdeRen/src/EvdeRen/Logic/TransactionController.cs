/*
 * Creates, updates, deletes and completes transactions by coordinating amount validation, currency
 * conversion, type resolution, persistence, repeating schedules, favourite tags, analytics and the
 * search index. Both create paths validate the amount strings first. CreateInternal then builds
 * the transaction through the factory, inserts it, optionally attaches a repeating schedule whose
 * prototype is the inserted result, and indexes it for search. Update follows the same steps but
 * carries over fields from the stored transaction. Mutations end in TransactionChanged, which
 * refreshes the main screen and marks settings as not synchronized. Delete removes a debt together
 * with all of its payments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Transactions.Factories;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic.SearchEngine;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Tags;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Entity;
using Evderen.Services.CommonLogic.Enums;
using Logic.EventBus;
using Logic.Extensions;

namespace EvdeRen.Logic
{
    public class TransactionController : ITransactionController
    {
        public TransactionController(ITransactionService transactionService, ICurrencyService currencyService, ITagControllerNew tagController,
            ITransactionFactory transactionFactory, ISettingsService settingsService, IAnalyticsService analyticsService,
            ITransactionAmountValidator transactionAmountValidator, ITransactionTypeResolver typeResolver, IDebtService debtService,
            IEventBus eventBus, ILogger logger, IRepeatingTransactionService repeatingService, ISearchIndexController searchController)
        {
            this.repeatingService = repeatingService;
            this.searchController = searchController;
            this.tagController = tagController;
            this.logger = logger;
            this.eventBus = eventBus;
            this.debtService = debtService;
            this.typeResolver = typeResolver;
            this.transactionAmountValidator = transactionAmountValidator;
            this.analyticsService = analyticsService;
            this.settingsService = settingsService;
            this.transactionService = transactionService;
            this.transactionFactory = transactionFactory;
            this.currencyService = currencyService;
        }

        private readonly ICurrencyService currencyService;
        private readonly ITransactionFactory transactionFactory;
        private readonly ITransactionService transactionService;
        private readonly ISettingsService settingsService;
        private readonly IAnalyticsService analyticsService;
        private readonly ITransactionAmountValidator transactionAmountValidator;
        private readonly ITransactionTypeResolver typeResolver;
        private readonly IDebtService debtService;
        private readonly IEventBus eventBus;
        private readonly ILogger logger;
        private readonly ITagControllerNew tagController;
        private readonly IRepeatingTransactionService repeatingService;
        private readonly ISearchIndexController searchController;

        /// <summary>
        /// Returns true only when the service reports exactly zero transactions for the category.
        /// </summary>
        public bool IsCategoryUnused(string categoryUid)
        {
            var transactionsCount = transactionService.GetTransactionsCountForCategory(categoryUid);
            return (transactionsCount == 0);
        }

        public Transaction Get(string uid)
        {
            Transaction result = transactionService.Get(uid);
            return result;
        }

        public List<Transaction> GetForRepeating(string id)
        {
            return transactionService.GetForRepeating(id);
        }

        /// <summary>
        /// Returns true as soon as validation passes. The insert then runs on a background task
        /// that is not awaited, so true does not mean the transaction was saved. Exceptions raised
        /// during that work are caught and logged inside CreateInternal.
        /// </summary>
        public bool CreateAsync
            (Category source, Category destination, string sourceAmount, string destinationAmount,
                string note, DateTime date, string debtorCreditor = "", DateTime debtDeadline = default(DateTime),
                IEnumerable<string> tags = null, string tagsOwnerUid = "", RepeatingTransactionModel repeating = null, Action<string> errorCallback = null)
        {
            // The validator returns a tuple: Item1 is the success flag, and Item2 and Item3 are
            // the parsed decimal amounts for source and destination. On failure it is handed
            // errorCallback, and null is returned here.
            var isOk = transactionAmountValidator.CheckTransaction(sourceAmount, destinationAmount, errorCallback);
            if (isOk.Item1 == false)
            {
                return false;
            }

            CreateInternalAsync(source, destination, isOk.Item2, isOk.Item3, note, date, debtorCreditor, debtDeadline, tags, tagsOwnerUid, repeating);
            return true;
        }

        public Transaction Create(Category source, Category destination, string sourceAmount, string destinationAmount, string note,
            DateTime date, string debtorCreditor = "", DateTime debtDeadline = default(DateTime),
            IEnumerable<string> tags = null, string tagsOwnerUid = "", RepeatingTransactionModel repeating = null, Action<string> errorCallback = null)
        {
            var isOk = transactionAmountValidator.CheckTransaction(sourceAmount, destinationAmount, errorCallback);
            if (isOk.Item1 == false)
            {
                return null;
            }

            return CreateInternal(source, destination, isOk.Item2, isOk.Item3, note, date, debtorCreditor, debtDeadline, tags, tagsOwnerUid, repeating, errorCallback);
        }

        private async Task<Transaction> CreateInternalAsync
        (
            Category source, Category destination, decimal srcAmount, decimal dstAmount, string note, DateTime date, string debtorCreditor = "",
            DateTime debtDeadline = default(DateTime), IEnumerable<string> tags = null, string tagsOwnerUid = "",
            RepeatingTransactionModel repeating = null, Action<string> errorCallback = null)
        {
            // Task.Run moves the whole create sequence off the calling thread.
            return await Task.Run(() =>
                CreateInternal(source, destination, srcAmount, dstAmount, note, date, debtorCreditor, debtDeadline, tags, tagsOwnerUid,
                    repeating, errorCallback));
        }

        private Transaction CreateInternal
        (
            Category source, Category destination, decimal srcAmount, decimal dstAmount, string note, DateTime date, string debtorCreditor = "",
            DateTime debtDeadline = default(DateTime), IEnumerable<string> tags = null, string tagsOwnerUid = "", RepeatingTransactionModel repeatingModel = null, Action<string> errorCallback = null)
        {
            try
            {
                // Tags are marked as favourites first. If a later step throws, they stay marked.
                MarkTagsAsFavorite(tags, tagsOwnerUid);
                // The currency service derives the default amount from both amounts and both
                // currency ids. This lets transactions between categories in different currencies
                // carry one comparable value.
                var defaultAmount = currencyService.DefaultAmountForTransaction(srcAmount, source.CurrencyId,
                    dstAmount, destination.CurrencyId);
                var type = typeResolver.Resolve(source, destination);
                var transaction = transactionFactory.Create(source.Uid, destination.Uid, srcAmount, dstAmount, defaultAmount, date,
                    type, debtorCreditor, debtDeadline, note, tags);

                // The operation counter and the analytics event are recorded before Insert, so
                // they count the attempt even if Insert throws.
                settingsService.TransactionOperationsCount++;
                analyticsService.LogEvent(AnalyticEventEnum.TransactionAdded, new Dictionary<string, string>() { { "transaction", transaction.ToString() } });

                if (destination.CategoryType == CategoryType.Savings)
                {
                    analyticsService.LogEvent(AnalyticEventEnum.GoalsTransactionAdded);
                }

                var result = transactionService.Insert(transaction);

                // A schedule is created only when a model is given and it is not flagged Deleted.
                // Its prototype is the inserted result rather than the unsaved object.
                if (repeatingModel != null && repeatingModel.Deleted == false)
                {
                    repeatingModel.Prototype = result;
                    repeatingService.Create(repeatingModel);
                }

                TransactionChanged();
                searchController.AddTransaction(result);
                return result;
            }
            catch (Exception ex)
            {
                // Every exception, not only overflow, is reported to the callback with the
                // arithmetic-overflow message, logged, and turned into a null result.
                if (errorCallback != null)
                {
                    errorCallback(Text.Current.ArithmeticOverflow);
                }

                logger.Report(ex, "TransactionController.CreateTransaction");
                return null;
            }
        }

        public Transaction Update(string uid, Category source, Category destination, string sourceAmount, string destinationAmount,
        string note, DateTime date, string debtorCreditor, DateTime debtDeadline, DateTime debtPaymentDate, IEnumerable<string> tags,
        string tagsOwnerUid, RepeatingTransactionModel repeating = null, Action<string> errorCallback = null)
        {
            try
            {
                // Favourite tags are marked before validation, so invalid amounts still leave the
                // tags marked.
                MarkTagsAsFavorite(tags, tagsOwnerUid);

                var isOk = transactionAmountValidator.CheckTransaction(sourceAmount, destinationAmount, errorCallback);
                if (isOk.Item1 == false)
                {
                    return null;
                }

                var srcAmount = isOk.Item2;
                var dstAmount = isOk.Item3;
                var type = typeResolver.Resolve(source, destination);
                var defaultAmount = currencyService.DefaultAmountForTransaction(srcAmount, source.CurrencyId, dstAmount, destination.CurrencyId);
                // The stored transaction supplies the creation timestamp, completion state,
                // counter and repeating parent, which are carried into the replacement built
                // below.
                var transaction = transactionService.Get(uid);
                new List<string>().SafeAdd(transaction.SourceUid, transaction.DestinationUidVer2);
                var transactionToUpdate = transactionFactory.CreateForUpdate(uid, source.Uid, destination.Uid, type, srcAmount, dstAmount,
                    defaultAmount, date, debtorCreditor, debtDeadline, debtPaymentDate, note, tags, transaction.CreatedTimestamp,
                    transaction.IsComplete.Value, transaction.Counter, transaction.RepeatingParentId);

                // For an edit, RepeatPastTransaction is set to false. The transaction gets a new
                // schedule if it had no repeating parent, otherwise its schedule is updated. The
                // schedule's Counter and Id are then copied back so the saved transaction points
                // to it.
                if (repeating != null && repeating.Deleted == false)
                {
                    repeating.Prototype = transactionToUpdate;
                    repeating.RepeatPastTransaction = false;

                    RepeatingTransaction repeatingTransaction;
                    if (string.IsNullOrEmpty(transaction.RepeatingParentId))
                    {
                        repeatingTransaction = repeatingService.Create(repeating);
                    }
                    else
                    {
                        repeatingTransaction = repeatingService.Update(repeating);
                    }

                    transactionToUpdate.Counter = repeatingTransaction.Counter;
                    transactionToUpdate.RepeatingParentId = repeatingTransaction.Id;
                }

                // The update runs after the schedule step, so the copied counter and parent id are
                // saved along with the transaction.
                var result = transactionService.Update(transactionToUpdate);

                // AddTransaction is also used for an updated transaction, so the index entry is
                // refreshed from the new data.
                searchController.AddTransaction(result);
                TransactionChanged();

                return result;
            }
            catch (ArithmeticException)
            {
                // Only arithmetic exceptions are turned into the callback message and a null
                // result. Any other exception propagates to the caller.
                if (errorCallback != null)
                {
                    errorCallback(Text.Current.ArithmeticOverflow);
                }

                return null;
            }
        }

        public void Delete(string uid)
        {
            // Payment uids come first and the transaction's own uid is appended last. For a debt D
            // with payments P1 and P2, the loop deletes P1, then P2, then D.
            var allDebtTransactIds = debtService.GetDebtPaymentTransactionUids(uid).ToList();
            allDebtTransactIds.Add(uid);

            foreach (var debtId in allDebtTransactIds)
            {
                var tr = Get(debtId);
                // A uid that no longer loads is skipped, both for storage and for the search
                // index.
                if (tr != null)
                {
                    transactionService.Delete(tr);
                    searchController.DeleteTransction(tr);
                }
            }

            // The debt bookkeeping for the uid is removed only after its transactions are gone.
            debtService.Remove(uid);
            TransactionChanged();
        }

        public bool Complete(Transaction transaction)
        {
            // A transaction that is already complete returns false without touching storage,
            // analytics or the screen.
            if (transaction.IsComplete.Value)
            {
                return false;
            }

            var result = transactionService.Complete(transaction);
            analyticsService.LogEvent(AnalyticEventEnum.AddIncompleteTransaction, new Dictionary<string, string>() { { "transaction", transaction.ToString() } });
            TransactionChanged();

            return result;
        }

        /// <summary>
        /// Loads the transaction by uid and then applies the same rules as the overload above.
        /// </summary>
        public bool Complete(string uid)
        {
            Transaction transaction = Get(uid);
            return Complete(transaction);
        }

        /// <summary>
        /// Tags are marked only when at least one tag is given and an owner id is present. Empty
        /// input does nothing.
        /// </summary>
        private void MarkTagsAsFavorite(IEnumerable<string> tags = null, string categoryId = "")
        {
            if (tags != null && tags.Any() && !string.IsNullOrEmpty(categoryId))
            {
                tagController.SetFavorite(categoryId, tags);
            }
        }

        private void TransactionChanged()
        {
            eventBus.UpdateMainScreen();
            // Clearing this flag records that there are local changes not yet synchronized.
            settingsService.AllChangesSynchronized = false;
        }
    }
}
