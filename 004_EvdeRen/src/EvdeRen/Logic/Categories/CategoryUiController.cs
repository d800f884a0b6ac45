/*
 * Validates category input from the UI, stores categories through the category service, and keeps
 * the related transactions, cash flow, debts, tags, links and repeating transactions in step with
 * each change. Create and Update check the name first and then the amount. They turn the amount
 * into either a balance or a period limit, depending on the category type. A change in balance is
 * recorded as a virtual transaction, and the cash-flow data is cleared when anything affecting the
 * balance changes. Delete removes dependent records in a fixed order. Create, Update, Delete and
 * any UpdateOrders call that changes something end in CategoryChanged, which refreshes the main
 * screen and marks settings as not synchronized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Categories;
using EvdeRen.Logic.Categories.Factories;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Tags;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Services.CommonLogic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;
using Logic.Categories;
using Logic.CashFlow;
using Logic.EventBus;
using Services.CommonLogic.Common;
using ICategoryService = EvdeRen.Logic.Categories.ICategoryService;
using ITransactionService = Evderen.Logic.Transactions.Interfaces.ITransactionService;

namespace EvdeRen.Logic.Categories
{
    public class CategoryUiController : ICategoryUiController
    {
        private readonly ICategoryService categoryService;
        private readonly ISettingsService settingsService;
        private readonly ICategoryColorManager categoryColorManager;
        private readonly ICategoryFactory categoryFactory;
        private readonly ICategoryAmountValidatorsFactory categoryAmountValidatorsFactory;
        private readonly ICategoryNameValidator categoryNameValidator;
        private readonly IDateTimeService dateTimeService;
        private readonly ITransactionService transactionService;
        private readonly IEventBus eventBus;
        private readonly ITagServiceNew tagService;
        private readonly ICategoryAmountManager categoryAmountManager;
        private readonly ILinkingService linkingService;
        private readonly ICategoryLimitsFactory catLimitsFactory;
        private readonly ICashFlowService cashFlowService;
        private readonly IDebtService debtService;
        private readonly IRepeatingTransactionService repeatingTransactionService;

        public CategoryUiController(
            ICategoryService categoryService,
            ISettingsService settingsService,
            ICategoryColorManager categoryColorManager,
            ICategoryFactory categoryFactory,
            ICategoryAmountValidatorsFactory categoryAmountValidatorsFactory,
            ICategoryAmountManager categoryAmountManager,
            ICategoryNameValidator categoryNameValidator,
            IDateTimeService dateTimeService,
            ITransactionService transactionService,
            IEventBus eventBus,
            ITagServiceNew tagService,
            ICategoryLimitsFactory catLimitsFactory,
            ICashFlowService cashFlowService,
            ILinkingService linkingService,
            IDebtService debtService, 
            IRepeatingTransactionService repeatingTransactionService)
        {
            this.repeatingTransactionService = repeatingTransactionService;
            this.debtService = debtService;
            this.cashFlowService = cashFlowService;
            this.catLimitsFactory = catLimitsFactory;
            this.linkingService = linkingService;
            this.categoryAmountManager = categoryAmountManager;
            this.tagService = tagService;
            this.eventBus = eventBus;
            this.transactionService = transactionService;
            this.dateTimeService = dateTimeService;
            this.categoryNameValidator = categoryNameValidator;
            this.categoryAmountValidatorsFactory = categoryAmountValidatorsFactory;
            this.categoryFactory = categoryFactory;
            this.categoryColorManager = categoryColorManager;
            this.settingsService = settingsService;
            this.categoryService = categoryService;
        }

        /// <summary>
        /// Seeds the starter set of categories only when GetAll(true, true) returns nothing;
        /// otherwise it returns true at once and creates nothing. Both opening balances are
        /// validated with the Account validator before any Create call, so a bad wallet or bank
        /// amount stops seeding before anything is stored. Each Create after that reports its own
        /// validation failure through errorCallback.
        /// </summary>
        public bool CreateBaseCategories(string walletAmount ="0", string bankAmount ="0", Action<string> errorCallback = null)
        {
            if (categoryService.GetAll(true, true).Any()) return true;

            var walletAmountValidation =
                categoryAmountValidatorsFactory.FromType(CategoryType.Account)
                    .Validate(walletAmount);
            // A validator result carries a nullable decimal in Item1 and a message in Item2. A
            // null Item1 means the text was rejected, and the message is passed to the caller's
            // callback.
            if (!walletAmountValidation.Item1.HasValue) {
                errorCallback.SafeRaise(walletAmountValidation.Item2);
                return false;
            }
            var bankAmountValidation =
                categoryAmountValidatorsFactory.FromType(CategoryType.Account)
                    .Validate(bankAmount);
            if (!bankAmountValidation.Item1.HasValue) {
	            errorCallback.SafeRaise(bankAmountValidation.Item2);
	            return false;
            }
            // The two accounts receive the caller's amounts as opening balances, which Create
            // stores as Amount and records as a virtual transaction when the amount is non-zero.
            // The income and the expenses receive "0", which Create treats as a zero period limit.
            Create(CategoryType.Income, Data.Text.Current.Income2, "Salary", string.Empty, "0", errorCallback: errorCallback);
            Create(CategoryType.Account, Data.Text.Current.Wallet, "Cash", string.Empty, walletAmount, defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Account, Data.Text.Current.BankAccount, "Bank", string.Empty, bankAmount, defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.Groceries, "Groceries", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.EatingOut, "Eating", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.Transport, "Transport", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.Shopping, "ShoppingBag", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.House, "House", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.Entertainment, "Entertainment", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            Create(CategoryType.Expense, Data.Text.Current.Service, "Medical", string.Empty, "0", defaultAccount: true, errorCallback: errorCallback);
            return true;
        }

        public Category Get(string uid)
        {
            return categoryService.Get(uid);
        }

        /// <summary>
        /// Wraps the single uid in a list, so the result holds at most one entry.
        /// </summary>
        public Dictionary<string, ExpenseColor> ColorForExpense(string categoryUId)
        {
            return ColorForExpense(new List<string> { categoryUId });
        }
        /// <summary>
        /// With no uids, this colors the categories returned for CategoryType.Expense. With uids,
        /// it colors exactly the categories the service returns for them.
        /// </summary>
        public Dictionary<string, ExpenseColor> ColorForExpense(IEnumerable<string> expensesUids = null)
        {
            var expenses = expensesUids == null
                ? categoryService.Get(CategoryType.Expense)
                : categoryService.Get(expensesUids);

            var colorForExpense = new Dictionary<string, ExpenseColor>();

            // When coloured expenses are off, each expense is mapped to Green. The ContainsKey
            // check keeps a uid that appears twice, for example from a list like ["a", "a"], from
            // making Dictionary.Add throw.
            if (!settingsService.ColoredExpensesEnabled)
            {
                foreach (var expense in expenses)
                {
                    if (!colorForExpense.ContainsKey(expense.Uid))
                        colorForExpense.Add(expense.Uid, ExpenseColor.Green);
                }
            } else
            {
                // When colouring is on, the whole map comes from the colour manager, based on the
                // current local time and the configured period length and start.
                colorForExpense = categoryColorManager
                    .ColorForExpenseFromService(
                         DateTime.Now, 
                         settingsService.DurationOfPeriod,
                         settingsService.PeriodStartsAt, 
                         expenses
                    );
            }

            return colorForExpense;
        }

        public IEnumerable<Category> Get(CategoryType categoryType, bool withDeleted = false)
        {
            return categoryService.Get(categoryType, withDeleted);
        }

        public List<Category> Get(IEnumerable<string> uids)
        {
            return categoryService.Get(uids);
        }

        /// <summary>
        /// The panel types Account, CreditLine, GoalSaving and Debt all share one list, built by
        /// filtering on IsAccountType. Any panel type not listed here, such as SubExpense, throws.
        /// </summary>
        public IEnumerable<Category> GetForUIPanel(CategoryType panelType, bool withDeleted = false)
        {
            switch (panelType)
            {
                case CategoryType.Income:
                    return GetIncomes(withDeleted);
                case CategoryType.Account:
                case CategoryType.CreditLine:
                case CategoryType.GoalSaving:
                case CategoryType.Debt:
                    return GetAccounts(withDeleted);
                case CategoryType.Expense:
                    return GetExpenses(withDeleted);
                default: throw new Exception("Unknown fly object XCOM enforces");
            }
        }

        /// <summary>
        /// Orders the requested categories by Order and returns the first one marked as a default
        /// account. It returns null when none is marked, and also when the lookup or query throws.
        /// </summary>
        public Category GetFirstDefaultAccount(IEnumerable<string> uids)
        {
            try
            {
                return categoryService
                .Get(uids)
                .OrderBy(category => category.Order)
                .FirstOrDefault(c => c.IsDefaultAccount);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// A null list means every income category and every top-level expense category, excluding
        /// deleted ones and child expenses. Unlike CategoryChanged, this only refreshes the main
        /// screen and leaves the synchronization flag unchanged.
        /// </summary>
        public void SetCategoriesFree(List<Category> categories = null, bool free = true)
        {
            if (categories == null)
            {
                var incomeCategories = GetIncomes();
                categoryService.SetCategoriesFree(incomeCategories, free);

                var expenseCategories = GetExpenses();
                categoryService.SetCategoriesFree(expenseCategories, free);
            }
            else
            {
                categoryService.SetCategoriesFree(categories, free);
            }
            eventBus.UpdateMainScreen();
        }

        public bool IsCategoryExists(string categoryId)
        {
            return categoryService.IsCategoryExists(categoryId);
        }

        /// <summary>
        /// Resolves the income used for quick income transactions through a fallback chain. First
        /// it tries the uid stored in settings, treating a deleted category as missing. Next it
        /// takes the first income the service returns. If none exist, it creates a "Salary" income.
        /// The stored setting is not rewritten with the fallback, and the result is null if that
        /// Create fails validation.
        /// </summary>
        public Category GetIncomeForLightIncomeTransaction()
        {
            Category category = null;
            if (!string.IsNullOrEmpty(settingsService.IncomeUidForLightIncomeTransaction))
            {
                category = categoryService.Get(settingsService.IncomeUidForLightIncomeTransaction);
            }

            if (category == null || category.Deleted)
            {
                var incomes = categoryService.Get(CategoryType.Income);
                if (incomes.Count > 0)
                {
                    category = incomes[0];
                }

                if (incomes.Count == 0)
                {
                    category = Create(CategoryType.Income, Data.Text.Current.Income2, "Salary", string.Empty, "0");
                }
            }
            return category;
        }

        public List<Category> GetAll(bool withDeleted)
        {
            return categoryService.GetAll(withDeleted);
        }
        
        /// <summary>
        /// Validates the name first, then the amount with the validator for the category type.
        /// Either failure reports the message and returns null without building anything.
        /// </summary>
        public Category Create(CategoryType type, string name, string icon, string currencyId, string limitAmountStr, bool exceptFromBalance = false, bool defaultAccount = false, Action<string> errorCallback = null)
        {
            var nameValidation = categoryNameValidator.Validate(name);
            if (!nameValidation.Item1) {
                errorCallback.SafeRaise(nameValidation.Item2);
                return null;
            }

            var amountValidation = categoryAmountValidatorsFactory.FromType(type).Validate(limitAmountStr);
            if (!amountValidation.Item1.HasValue) {
                errorCallback.SafeRaise(amountValidation.Item2);
                return null;
            }

            decimal amount = amountValidation.Item1.Value;
            // monthLimit stays zero for types whose amount is a balance, so those categories get a
            // zero period limit below.
            decimal monthLimit = default(decimal);
            
            // Account, Debt, CreditLine and GoalSaving keep the validated value as Amount, meaning
            // a balance. Every other type moves it into the limit and stores an Amount of zero.
            // For example, an Expense created with "500" gets Amount 0 and a period limit of 500,
            // while an Account created with "1000" gets Amount 1000.
            switch (type)
            {
                case CategoryType.Account:
                case CategoryType.Debt:
                    break;
                default:
                    if (type != CategoryType.CreditLine && type != CategoryType.GoalSaving)
                    {
                        monthLimit = amount;
                        amount = default(decimal);
                    }
                    break;
            }

            var createdCategory = categoryFactory.Create(
                name: name, 
                type: type, 
                iconName: icon, 
                currencyId: currencyId, 
                amount: amount,
                parentId: "", 
                order: 0,
                exceptFromBalance: exceptFromBalance,
                defaultAccount: defaultAccount
            );

            // A non-zero starting balance on an account-type category is recorded as a virtual
            // transaction for the new uid. This happens before the category is inserted.
            if (createdCategory.IsAccountType && createdCategory.Amount != default(decimal))
                transactionService.CreateVirtual(createdCategory.Uid, createdCategory.Amount);

            // The limit is periodized using the configured period length before the category is
            // stored.
            createdCategory.SetPeriodizedLimitAmount(monthLimit, settingsService.DurationOfPeriod);

            var category = categoryService.InsertCategory(createdCategory);
            // A category excluded from the balance changes the balance totals, so the cached cash
            // flow is cleared.
            if(createdCategory.ExceptFromBalance)
                cashFlowService.Clear();

            CategoryChanged();
            return category;
        }

        /// <summary>
        /// Rejects an invalid name, an invalid amount, or an unknown uid, and returns null in each
        /// case. Otherwise it changes the stored category in place and refreshes its Timestamp.
        /// </summary>
        public Category Update(CategoryType type, string uid, string name, string icon, string amountStr, bool exceptFromBalance = false, Action<string> errorCallback = null)
        {
            var nameValidation = categoryNameValidator.Validate(name);

            if (!nameValidation.Item1) {
                errorCallback.SafeRaise(nameValidation.Item2);
                return null;
            }

            var amountValidation = categoryAmountValidatorsFactory.FromType(type).Validate(amountStr);

            if (!amountValidation.Item1.HasValue || !IsCategoryExists(uid)) {
                errorCallback.SafeRaise(amountValidation.Item2);
                return null;
            }

            decimal amount = amountValidation.Item1.Value;
            var category = categoryService.Get(uid);
            category.Name = name;
            category.Icon = icon;
            category.Timestamp = dateTimeService.UtcTicks;
            // A change of the ExceptFromBalance flag alone is enough to require clearing the cash
            // flow.
            bool updatedCashFlow = !(category.ExceptFromBalance == exceptFromBalance);
            category.ExceptFromBalance = exceptFromBalance;

            // For account types, the new amount is a target balance, and the difference is booked
            // as a virtual transaction. For example, moving a balance of 200 to 150 books -50. If
            // there is no difference, no transaction is created.
            if (category.IsAccountType)
            {
                decimal correctiveTransactionAmount = amount - category.Amount;
                category.Amount = amount;

                category.UpdatePeriodizedLimitAmount(settingsService.DurationOfPeriod);

                if(correctiveTransactionAmount != default(decimal))
                {
                    transactionService.CreateVirtual(uid, correctiveTransactionAmount);
                    updatedCashFlow = true;
                }
            } else
            {
                // For other types, the validated amount becomes the new period limit.
                category.SetPeriodizedLimitAmount(amount, settingsService.DurationOfPeriod);
            }
            categoryService.Update(category);
            if (updatedCashFlow)
                cashFlowService.Clear();
                
            CategoryChanged();
            return category;
        }

        /// <summary>
        /// Notifies listeners only when the service reports that orders actually changed.
        /// </summary>
        public void UpdateOrders()
        {
            if(categoryService.UpdateOrders())
                CategoryChanged();
        }

        /// <summary>
        /// With withTransactions, the category's transactions are deleted first so their list can
        /// be used below. Without it, an empty list flows through instead.
        /// </summary>
        public void Delete(Category category, bool withTransactions)
        {
            var transactions = withTransactions
                ? transactionService.DeleteForCategory(category.Uid)
                : new List<Transaction>();

            categoryService.Delete(category, withTransactions);

            // Debt payments are removed only for the deleted transactions, so nothing is removed
            // when transactions are kept.
            debtService.DeletePaymentsForTransactions(transactions.Select(t => t.Uid));

            // Favourites and repeating transactions are removed only together with the
            // transactions, but links are always removed.
            if (withTransactions)
            {
                tagService.DeleteFavoriteForCategory(category.Uid);
                repeatingTransactionService.DeleteForCategory(category.Uid);
            }
            linkingService.DeleteForCategory(category.Uid);
            // The amount manager receives the deleted category and the transactions removed with
            // it.
            categoryAmountManager.UpdateDeletedCategories(category, transactions);

            CategoryChanged();
        }

        /// <summary>
        /// The checks run in order: an income source always yields incomes, even when the
        /// destination is a sub-expense. Failing that, a sub-expense destination yields accounts
        /// and credit lines. Failing that, an account-type source also adds goal savings. Any other
        /// combination yields an empty list.
        /// </summary>
        public IEnumerable<Category> GetCategoriesForSourcePanel(Category source, Category destination)
        {
            IEnumerable<Category> sourceCategories = new List<Category>();
            if (source.CategoryType == CategoryType.Income)
                sourceCategories = categoryService.Get(CategoryType.Income);
            else if (destination.CategoryType == CategoryType.SubExpense)
            {
                sourceCategories = categoryService
                    .Get(CategoryType.Account)
                    .Concat(categoryService.Get(CategoryType.CreditLine));
            }
            else if (source.IsAccountType)
            {
                sourceCategories =
                    categoryService.Get(CategoryType.Account)
                    .Concat(categoryService.Get(CategoryType.CreditLine))
                    .Concat(categoryService.Get(CategoryType.GoalSaving));
            }
            return sourceCategories;
        }

        /// <summary>
        /// An account-type destination offers every non-deleted account-type category that has no
        /// parent. Otherwise the list is the categories of the destination's own type.
        /// </summary>
        public IEnumerable<Category> GetCategoriesForDestinationPanel(Category destination)
        {
            IEnumerable<Category> destinationCategories;
            if (destination.IsAccountType)
            {
                destinationCategories = categoryService
                    .GetAll(false)
                    .Where(c => c.IsAccountType && !c.IsParentExists);
            }
            else
            {
                destinationCategories = categoryService.Get(destination.CategoryType);
            }
            return destinationCategories;
        }




        /// <summary>
        /// Returns non-deleted categories unless withDeleted is set, sorted ascending by Order.
        /// </summary>
        private IEnumerable<Category> GetIncomes(bool withDeleted = false)
        {
            return categoryService.GetAll(withDeleted)
                .Where(cat => cat.IsIncomeType)
                .OrderBy(arg => arg.Order);
        }

        private IEnumerable<Category> GetAccounts(bool withDeleted = false)
        {
            return categoryService.GetAll(withDeleted)
                .Where(cat => cat.IsAccountType)
                .OrderBy(arg => arg.Order);
        }

        /// <summary>
        /// Child expenses are excluded, so only top-level expenses appear.
        /// </summary>
        private IEnumerable<Category> GetExpenses(bool withDeleted = false)
        {
            return categoryService.GetAll(withDeleted)
                .Where(cat => cat.IsExpenseType && !cat.IsParentExists)
                .OrderBy(arg => arg.Order);
        }

        /// <summary>
        /// Clearing AllChangesSynchronized marks local state as differing from the synchronized
        /// copy after a change.
        /// </summary>
        private void CategoryChanged()
        {
            eventBus.UpdateMainScreen();
            settingsService.AllChangesSynchronized = false;
        }

    }
}
