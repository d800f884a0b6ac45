/*
 * Assembles the current budget from categories, period settings and the default currency, and
 * pushes it to BudgetUpdated subscribers whenever categories change or the base currency switches.
 * The constructor hooks the event bus, so every CategoriesUpdated notification recomputes the
 * budget at once. Period recalculation fetches the current period's transactions, virtual ones
 * included, and hands them to the category service before asking the main screen to refresh.
 */
using System;

using Evderen.Domain;
using Evderen.Services.CommonLogic.Budgeting;
using EvdeRen.Data;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Logic.Transactions.Interfaces;
using Logic.EventBus;
using Logic.MVVM.Interfaces;

namespace EvdeRen.Logic
{
    public class BudgetController : IBudgetController
    {
        /// <summary>
        /// Starts with an empty handler so the Invoke in UpdateBudget works when nothing has
        /// subscribed.
        /// </summary>
        public event Action<BudgetData> BudgetUpdated = s => { };

        private readonly ISettingsService         settingsService;
        private readonly IBudgetAmountService     budgetAmountService;
        private readonly ICategoryService         categoryService;
        private readonly IEventBus                eventBus;
        private readonly ICurrencyService         currencyService;
        private readonly IBudgetingPeriodService  budgetPeriodService;
        private readonly Evderen.Logic.Transactions.Interfaces.ITransactionService      transactionService;

        public BudgetController(ISettingsService           settingsService, 
                                ICategoryService           categoryService, 
                                IBudgetAmountService       budgetAmountService, 
                                ICurrencyService           currencyService, 
                                IEventBus                  eventBus, 
                                IBudgetingPeriodService    budgetPeriodService, 
                                Evderen.Logic.Transactions.Interfaces.ITransactionService        transactionService)
        {
            this.transactionService = transactionService;
            this.budgetPeriodService = budgetPeriodService;
            this.currencyService = currencyService;
            this.eventBus = eventBus;
            this.categoryService = categoryService;
            this.budgetAmountService = budgetAmountService;
            this.settingsService = settingsService;

            this.eventBus.CategoriesUpdated += OnCategoriesUpdated;
        }

        public BudgetData GetCurrentBudget()
        {
            var categories = this.categoryService.GetAll(false, true);
            // The budget is computed for today's date, with the period start passed as ticks and
            // the default currency code as the target currency.
            var budget = this.budgetAmountService.GetBudget(DateTime.Now.Date, 
                                                            this.settingsService.PeriodStartsAt.Ticks, 
                                                            categories, 
                                                           this.currencyService.DefaultCurrencyCode, 
                                                            this.settingsService.DurationOfPeriod);
            return budget;
        }

        public decimal GetBalance(DateTime date)
        {
            var categories = this.categoryService.GetAll(false, true);
            // Unlike GetCurrentBudget, the balance uses the caller's date and takes no period
            // settings.
            var balance = this.budgetAmountService.GetBalance(date, categories, this.currencyService.DefaultCurrencyCode);
            return balance;
        }

        public void RecalculatePeriodizedLimits()
        {
            // The period derived from the configured duration and start bounds the transactions
            // handed to the category service.
            var currentPeriod = this.budgetPeriodService.GetCurrentPeriod(this.settingsService.DurationOfPeriod, this.settingsService.PeriodStartsAt);
            var transactions = this.transactionService.GetForPeriod(currentPeriod.StartDateInclude, currentPeriod.EndDateInclude, withVirtual: true);
            
            this.categoryService.RecalculateAmountsInPeriod(this.settingsService.DurationOfPeriod, transactions);
            this.eventBus.UpdateMainScreen();
        }

        public void RecalculateAmounts()
        {
            this.RecalculatePeriodizedLimits();
            this.eventBus.UpdateMainScreen();

            // LastOpenedDate is stamped only after the recalculation returns, so an exception
            // leaves the previous value in place.
            this.settingsService.LastOpenedDate = DateTime.Now;
        }

        public void ChangeBaseCurrency(string currencyId)
        {
            var oldCurrency = this.currencyService.DefaultCurrencyCode;
            // Ordinal, case-sensitive comparison: choosing the current code again changes nothing
            // and raises no event.
            if (currencyId.Equals(oldCurrency)) return;

            // The new code is stored before UpdateBudget, which reads DefaultCurrencyCode, so the
            // raised budget is built with the new currency.
            this.currencyService.DefaultCurrencyCode = currencyId;
            this.transactionService.FixDefaultAmounts(oldCurrency, currencyId);
            UpdateBudget();

            // AllSettingsSynchronized is cleared only when the currency actually changed.
            this.settingsService.AllSettingsSynchronized = false;
        }

        public void UpdateBudget()
        {
            this.BudgetUpdated.Invoke(this.GetCurrentBudget());
        }

        private void OnCategoriesUpdated(System.Collections.Generic.IEnumerable<string> categories)
        {
            this.UpdateBudget();
        }
    } 
}
