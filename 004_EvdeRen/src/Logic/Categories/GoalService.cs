/*
 * Closes or cancels goal categories. TryGetDestinationForClosing proposes the single source that
 * funded a goal. CloseGoal redirects the goal's transactions dated up to today to the chosen
 * category, converting their amounts to its currency, then logs an analytics event, deletes the
 * goal and refreshes the main screen. CancelGoal logs and deletes every transaction of the goal
 * but leaves the goal category itself.
 */
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using System.Collections.Generic;
using System.Linq;
using System;
using Logic.EventBus;
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Logic.Transactions.Interfaces;
using Services.CommonLogic.Common;
using EvdeRen.Logic.Services;

namespace Logic.Categories
{
    public class GoalService : IGoalService
    {
        private readonly ICategoryUiController categoryController;
        private readonly ITransactionController transactionController;
        private readonly ICurrencyService currencyService;
        private readonly IDateTimeService dateTimeService;
        private readonly ITransactionService transactionService;
        private readonly IEventBus eventBus;
        private ICurrencyRateService currencyRateService;

        public GoalService(
            ICategoryUiController categoryController,
            ITransactionController transactionController,
            ITransactionService transactionService,
            ICurrencyService currencyService,
            IDateTimeService dateTimeService,
            IEventBus eventBus,
            ICurrencyFormatService currencyRateService)
        {
            this.eventBus = eventBus;
            this.transactionService = transactionService;
            this.categoryController = categoryController;
            this.transactionController = transactionController;
            this.currencyService = currencyService;
            this.dateTimeService = dateTimeService;
        }

        public string TryGetDestinationForClosing(string goalUid)
        {
            // Transactions are grouped by SourceUid, and a source is returned only when all of
            // them share it. Two top-ups from one account give that account's uid, while two
            // different sources or no transactions give null.
            var groups = transactionService.GetForCategory(goalUid).GroupBy(t => t.SourceUid).ToList();

            if (groups.Count() != 1)
            {
                return null;
            }

            return groups.First().Key; // return destination which will receive this category amount
        }

        public void CloseGoal(string goalUid, string categoryUid)
        {
            var categoryTransactions = transactionService.GetForCategory(goalUid);
            // With no transactions the method returns early, so the goal is not deleted.
            if (!categoryTransactions.Any())
            {
                return;
            }
            var categoryDestination = categoryController.Get(categoryUid);
            
            var categoryGoal = categoryController.Get(goalUid);

            // The cutoff is midnight at the start of tomorrow, so transactions dated today or
            // earlier are redirected and future-dated ones are not.
            var transactionsUpdatingDestinationCategory =  categoryTransactions.Where(t => t.Date < dateTimeService.Now.AddDays(1).Date);
            foreach (var transaction in transactionsUpdatingDestinationCategory)
            {
                // Transactions already sourced from the target are skipped; redirecting them would
                // make the source and destination the same category.
                if (transaction.SourceUid != categoryUid)
                {
                    var sourceCategory = categoryController.Get(transaction.SourceUid);

                    transaction.DestinationUidVer2 = categoryUid;
                    // DestinationAmount is recomputed from SourceAmount in the target category's
                    // currency rather than copied from the goal side.
                    transaction.DestinationAmount = currencyService.ConvertToAnotherCurrency(transaction.SourceAmount, sourceCategory.CurrencyId, categoryDestination.CurrencyId);

                    transactionService.Update(transaction);
                }
            }

            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.CategoryDeleted, new Dictionary<string, string>()
            {
                {"goal", categoryGoal.ToString()}
            });

            // Deletion comes after the updates, so the redirected transactions already point at
            // the target when the goal is removed.
            categoryController.Delete(categoryGoal, true);

            eventBus.UpdateMainScreen();
        }

        public void CancelGoal(string goalUid)
        {
            var transactions = transactionService.GetForCategory(goalUid);

            foreach (var transaction in transactions)
            {
                // One analytics event is logged for each transaction, before that transaction is
                // deleted.
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.TransactionDeleted, new Dictionary<string, string>()
                {
                    {"transactionForGoal", transaction.ToString()}
                });

                transactionController.Delete(transaction.Uid);
            }
        }
    }
}
