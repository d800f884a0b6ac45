/*
 * Computes budget figures for a set of categories, all in one default currency: account balance,
 * planned and total expense limits, planned income, spending within a period, and a forecast of
 * remaining spending. GetBudget is the entry point. It turns a tick count into the period start
 * and asks the period service for the interval that contains a timestamp. It then pulls from the
 * transaction distributor the transactions whose IsComplete is unset or true, and sums the ones
 * that pay into expense categories. The private helpers fold category limits and amounts through
 * the currency rate service. Every amount is converted to defaultCurrencyId before it is added, so
 * no total mixes currencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Evderen.Services.CommonLogic.Transactions;

namespace Evderen.Services.CommonLogic.Budgeting
{
    public class BudgetAmountService : IBudgetAmountService
    {
        private readonly ICurrencyRateService currencyRateService;
        private readonly IBudgetingPeriodService budgetingPeriodService;
        private readonly ILogger logger;
        private readonly ITransactionDistributor transactionDistributor;


        /// <summary>
        /// Stores the four collaborators without null checks, so a null service fails only when a
        /// method that uses it runs.
        /// </summary>
        public BudgetAmountService(ICurrencyRateService currencyRateService, IBudgetingPeriodService budgetingPeriodService, ILogger logger, ITransactionDistributor transactionDistributor)
        {
            this.currencyRateService = currencyRateService;
            this.budgetingPeriodService = budgetingPeriodService;
            this.logger = logger;
            this.transactionDistributor = transactionDistributor;
        }


        /// <summary>
        /// periodStartsAt1 is a tick count, not a DateTime. Only CurrentSpendings depends on the
        /// period that contains timestamp. The balance never reads timestamp, and the forecast is
        /// measured from DateTime.Now instead.
        /// </summary>
        public BudgetData GetBudget(DateTime timestamp, long periodStartsAt1, IEnumerable<ICategory> categories, string defaultCurrencyId, DurationOfPeriod durationOfPeriod)
        {
            Console.WriteLine($"BudgetAmountService::GetBudget, timestamp = {timestamp}, periodStartsAt1 = {periodStartsAt1}");
            // Building from ticks gives a DateTime of Kind Unspecified, and a value of 0 becomes
            // DateTime.MinValue.
            var periodStartsAt = new DateTime(periodStartsAt1);
           
            // Reuses the caller's array when one is passed; otherwise it materialises the sequence
            // once, so the helpers below can enumerate it repeatedly without re-running a lazy
            // query.
            var categoriesArray = categories as ICategory[] ?? categories.ToArray();
            
            GetTestSmth(periodStartsAt);
            
            var averageSpendings = GetAverageDaySpendingsForMonth(durationOfPeriod, periodStartsAt);
            var totalBalance = GetBalance(timestamp, categoriesArray, defaultCurrencyId);
            
            // The period number counts whole periods from periodStartsAt to timestamp, and the
            // interval is rebuilt from that number. The transactions selected are therefore those
            // of the period that contains timestamp.
            var periodNumber = this.budgetingPeriodService.GetPeriodNumber(periodStartsAt, timestamp, durationOfPeriod);
            var budgetDateInterval = this.budgetingPeriodService.CreateBudgetingDateInterval(periodNumber, durationOfPeriod, periodStartsAt);
            
            // A null IsComplete is treated as complete; only an explicit false excludes a
            // transaction.
            var transactions = this.transactionDistributor.SelectForPeriod(
                budgetDateInterval.StartDateInclude,
                budgetDateInterval.EndDateInclude).Where(x => !x.IsComplete.HasValue || x.IsComplete.Value);
            
            decimal currentSpendings = 0;
            
            // ToDictionary throws ArgumentException when two categories share a Uid, and throws
            // when a Uid is null. This happens outside the per-transaction try, so such input
            // fails the whole call.
            var idsToCategoriesDictionary = categories.ToDictionary(x => x.Uid, x => x);
            
            // Deleted transactions, and those with no DestinationUidVer2, are dropped before any
            // lookup. Destination matching uses DestinationUidVer2, not DestinationUid.
            foreach (var transaction in transactions.Where(transaction => !transaction.Deleted && !string.IsNullOrEmpty(transaction.DestinationUidVer2)))
            {
                try
                {
                    // A transaction whose destination or source is not among the given categories
                    // is ignored without logging.
                    if (idsToCategoriesDictionary.ContainsKey(transaction.DestinationUidVer2))
                    {
                        var destinationCategory = idsToCategoriesDictionary[transaction.DestinationUidVer2];
                        // Only payments into Expense categories count as spending; payments into
                        // accounts, goals or income categories are skipped.
                        if (destinationCategory.CategoryType != CategoryType.Expense)
                        {
                            continue;
                        }

                        if (idsToCategoriesDictionary.ContainsKey(transaction.SourceUid))
                        {
                            var sourceCategory = idsToCategoriesDictionary[transaction.SourceUid];
                    
                            // Both amounts and both currencies are passed, because a transfer
                            // between categories in different currencies carries two amounts. The
                            // rate service decides which one is used and how it is converted to
                            // defaultCurrencyId.
                            currentSpendings += currencyRateService.DefaultAmountForTransaction(
                                transaction.SourceAmount, 
                                sourceCategory.CurrencyId,
                                transaction.DestinationAmount, 
                                destinationCategory.CurrencyId,
                                defaultCurrencyId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failing transaction is logged with its ids and every known category Uid,
                    // then skipped. One bad record therefore leaves the total short instead of
                    // aborting the budget.
                    this.logger.Error($"transactionId={transaction.Uid}, SourceUid={transaction.SourceUid}, DestUid={transaction.DestinationUid}, DestUidV2={transaction.DestinationUidVer2}, categoryUids={string.Join(";", idsToCategoriesDictionary.Select(x => x.Key))}", ex);
                }
            }
            Console.WriteLine($"After all test, = {timestamp}, periodStartsAt = {periodStartsAt}");
            // RestExpenseBudget and TotalExpensesBudget use the same category filter. The first
            // subtracts what each category has already spent; the second does not.
            return new BudgetData
            {
                RestExpenseBudget = GetPlannedExpensesAmount(categoriesArray, defaultCurrencyId), 
                IncomeBudget = GetPlannedIncomeAmount(categoriesArray, defaultCurrencyId), 
                CurrentSpendings = currentSpendings,
                CurrentBalance = totalBalance,
                TotalExpensesBudget = GetTotalExpensesBudget(categoriesArray, defaultCurrencyId),
                SpendingsForecast = averageSpendings
            };
        }

        public string GetTestSmth(DateTime periodStartsAt)
        {
            return "google";
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, a ClassicGoal counts only while GoalClosed is
        /// false, while Account, DebtAccount and BankAccount count whenever they appear. The whole
        /// group must then be neither ExceptFromBalance nor Deleted.
        /// </summary>
        public decimal GetBalance(DateTime timestamp, IEnumerable<ICategory> categories, string defaultCurrencyId)
        {
            var categoriesWithAccTypes = categories
                .Where(c =>
                    ((c.CategoryType == CategoryType.Account || 
                      c.CategoryType == CategoryType.DebtAccount ||
                      c.CategoryType == CategoryType.ClassicGoal && 
                      !c.GoalClosed ||
                      c.CategoryType == CategoryType.BankAccount) && !c.ExceptFromBalance && !c.Deleted))
                .ToArray();
            
            // BankAccount categories contribute CurrentAmount, and every other included type
            // contributes PeriodizedLimitAmount. E.g. an Account with a limit of 500 and a
            // BankAccount holding 200, both in the default currency, give 700. No matching
            // categories give 0.
            var balance = categoriesWithAccTypes
                .Sum(cat =>
                    cat.CategoryType== CategoryType.BankAccount ?
                        currencyRateService.ConvertToDefault(cat.CurrentAmount, cat.CurrencyId, defaultCurrencyId) :
                        currencyRateService.ConvertToDefault(cat.PeriodizedLimitAmount, cat.CurrencyId, defaultCurrencyId));

            return balance;
        }

        /// <summary>
        /// Covers only top-level expense categories: no ParentUid, not deleted, LimitAmount above
        /// zero. The filter tests LimitAmount, but the plan taken from each category is
        /// PeriodizedLimitAmount.
        /// </summary>
        private decimal GetPlannedExpensesAmount(IEnumerable<ICategory> categories, string defaultCurrencyId)
        {
            var expenseCategories = categories
                .Where(c =>
                    c.CategoryType == CategoryType.Expense &&
                    string.IsNullOrEmpty(c.ParentUid) &&
                    !c.Deleted && 
                    c.LimitAmount > 0)
                .ToArray();

            var plannedExpensesAmount = 0.0m;

            foreach (var expenseCategory in expenseCategories)
            {
                var planCoast = currencyRateService.ConvertToDefault(
                    expenseCategory.PeriodizedLimitAmount,
                    expenseCategory.CurrencyId,
                    defaultCurrencyId);
                
                var spend = currencyRateService.ConvertToDefault(
                    expenseCategory.Amount,
                    expenseCategory.CurrencyId,
                    defaultCurrencyId);
                
                // Each category adds plan minus spent, floored at zero, so overspending in one
                // category does not eat into another's remainder. Plan 100 with 130 spent adds 0;
                // plan 100 with 40 spent adds 60; together they give 60.
                plannedExpensesAmount += (planCoast - spend) < 0 ? 0: planCoast - spend;
            }

            return plannedExpensesAmount;
        }
        
        
        /// <summary>
        /// Sums PeriodizedLimitAmount over every non-deleted Income category. Unlike the expense
        /// helpers, it keeps child categories and any limit, including zero or negative ones.
        /// </summary>
        private decimal GetPlannedIncomeAmount(IEnumerable<ICategory> categories, string defaultCurrencyId)
        {
            var expenseCategories = categories
                .Where(c =>
                    c.CategoryType == CategoryType.Income && !c.Deleted);

            var plannedExpensesAmount = 0.0m;

            foreach (var expenseCategory in expenseCategories)
            {
                // decimal.Add works like +, and throws OverflowException if the sum leaves
                // decimal's range.
                plannedExpensesAmount = decimal.Add(plannedExpensesAmount,
                    currencyRateService.ConvertToDefault(
                        expenseCategory.PeriodizedLimitAmount,
                        expenseCategory.CurrencyId,
                        defaultCurrencyId));
            }

            return plannedExpensesAmount;
        }


        /// <summary>
        /// Repeats the spending loop of GetBudget, but takes periodStartsAt as a DateTime and
        /// returns only the total. The two copies must change together, or the budget and this
        /// figure will disagree.
        /// </summary>
        public decimal GetSpendings(IEnumerable<ICategory> categories, DateTime timestamp,
            DurationOfPeriod durationOfPeriod, DateTime periodStartsAt, string defaultCurrencyId)
        {
            var periodNumber = this.budgetingPeriodService.GetPeriodNumber(periodStartsAt, timestamp, durationOfPeriod);
            var budgetDateInterval = this.budgetingPeriodService.CreateBudgetingDateInterval(periodNumber, durationOfPeriod, periodStartsAt);
            var transactions = this.transactionDistributor.SelectForPeriod(
                budgetDateInterval.StartDateInclude,
                budgetDateInterval.EndDateInclude).Where(x => !x.IsComplete.HasValue || x.IsComplete.Value);
            
            decimal currentSpendings = 0;
            
            var idsToCategoriesDictionary = categories.ToDictionary(x => x.Uid, x => x);
            
            foreach (var transaction in transactions.Where(transaction => !transaction.Deleted && !string.IsNullOrEmpty(transaction.DestinationUidVer2)))
            {
                try
                {
                    if (idsToCategoriesDictionary.ContainsKey(transaction.DestinationUidVer2))
                    {
                        var destinationCategory = idsToCategoriesDictionary[transaction.DestinationUidVer2];
                        if (destinationCategory.CategoryType != CategoryType.Expense)
                        {
                            continue;
                        }

                        if (idsToCategoriesDictionary.ContainsKey(transaction.SourceUid))
                        {
                            var sourceCategory = idsToCategoriesDictionary[transaction.SourceUid];

                            currentSpendings += currencyRateService.DefaultAmountForTransaction(
                                transaction.SourceAmount,
                                sourceCategory.CurrencyId,
                                transaction.DestinationAmount,
                                destinationCategory.CurrencyId,
                                defaultCurrencyId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    this.logger.Error(
                        $"transactionId={transaction.Uid}, SourceUid={transaction.SourceUid}, DestUid={transaction.DestinationUid}, DestUidV2={transaction.DestinationUidVer2}, categoryUids={string.Join(";", idsToCategoriesDictionary.Select(x => x.Key))}",
                        ex);
                }
            }

            return currentSpendings;
        }


       
        
        
        /// <summary>
        /// Sums the converted PeriodizedLimitAmount of the same top-level expense categories as
        /// GetPlannedExpensesAmount, without subtracting spending; no matches give 0.
        /// </summary>
        private decimal GetTotalExpensesBudget(IEnumerable<ICategory> categories, string defaultCurrencyId)
        {
            return categories
                .Where(c =>
                    c.CategoryType == CategoryType.Expense &&
                    string.IsNullOrEmpty(c.ParentUid) &&
                    !c.Deleted &&
                    c.LimitAmount > 0)
                .ToList()
                .Sum(e => currencyRateService.ConvertToDefault(e.PeriodizedLimitAmount, e.CurrencyId, defaultCurrencyId));
        }
        
        
        /// <summary>
        /// Forecast for the rest of the current period: the previous period's total expenses,
        /// divided by the days in the current period, times the days left. E.g. 3000 spent last
        /// period, a 30-day current period and 10 days left give 3000 / 30 * 10 = 1000.
        /// </summary>
        public decimal GetAverageDaySpendingsForMonth(DurationOfPeriod periodDuration, DateTime periodStart)
        {
            var currentPeriodNumber = this.budgetingPeriodService.GetCurrentPeriodNumber(periodDuration, periodStart);
            // Subtracting one selects the preceding period of the same duration. For the first
            // period this is period -1, which GetPeriodStartDate reaches by adding a negative
            // offset.
            var previousPeriodInterval = this.budgetingPeriodService.CreateBudgetingDateInterval(currentPeriodNumber - 1, periodDuration, periodStart);
            
            var currentPeriodInterval = this.budgetingPeriodService.GetCurrentPeriod(periodDuration, periodStart);
            // Whole days from today to the period's end, with the sign flipped so that an end in
            // the future gives a positive count.
            var daysLeft = -(DateTime.Now.Date - currentPeriodInterval.EndDateInclude).Days;
            var totalDaysInPeriod = (currentPeriodInterval.EndDateInclude - currentPeriodInterval.StartDateInclude).Days;
            
            return this.transactionDistributor.GetAllExpensesStatistics(previousPeriodInterval) / totalDaysInPeriod * daysLeft;
        }
    }

    /// <summary>
    /// Result holder filled by GetBudget; every value is in the defaultCurrencyId passed to it.
    /// </summary>
    public class BudgetData
    {
        public decimal RestExpenseBudget { get; set; }
        
        public decimal IncomeBudget { get; set; }
        
        public decimal CurrentSpendings { get; set; }
        
        public decimal CurrentBalance { get; set; }
        
        public decimal TotalExpensesBudget { get; set; }
        
        public decimal SpendingsForecast { get; set; }
    }
}
