/*
 * Builds one CSV text from the user's data as five tables in a fixed order after a separator
 * prefix: transactions in a date range, income sources, accounts together with debts and goals,
 * top-level expense categories, and tags. Each table is a list of string arrays. A localized title
 * row is inserted at position 0 only when the table has data, and the list is then passed to the
 * CSV formatter with the title's column count. GetCSVExportAsync drives the whole run and reports
 * through three events: progress shown, progress hidden and the finished text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EvdeRen.Data;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Tags;
using EvdeRen.Logic.Transactions.Repeating;
using Logic.Export.Interfaces;

namespace EvdeRen.Logic
{
    public class ExportService : IExportService
    {
        /// <summary>
        /// Sits at the very start of the output so spreadsheet programs read a comma as the field
        /// separator.
        /// </summary>
        protected const string CSVPrefix = "sep=,\n";

        protected readonly ITransactionService transactionService;
        protected readonly ICategoryService _categoryService;
        protected readonly ITagServiceNew _tagService;
        private readonly ICsvFormatter csvFormatter;
        private readonly IRepeatingTransactionService repeatingTrasnactionService;

        /// <summary>
        /// Each event starts with an empty delegate, so the Invoke calls below never meet a null
        /// handler list.
        /// </summary>
        public virtual event System.Action<string> ExportToCSVCompleted = delegate { };
        public virtual event System.Action<string> ShowProgress = delegate { };
        public virtual event System.Action HideProgress = delegate { };

        public ExportService(ITransactionService transactionService, ICategoryService categoryService, ITagServiceNew tagService,
            ICsvFormatter csvFormatter, IRepeatingTransactionService repeatingTrasnactionService)
        {
            this.repeatingTrasnactionService = repeatingTrasnactionService;
            this.csvFormatter = csvFormatter;
            this.transactionService = transactionService;
            _categoryService = categoryService;
            _tagService = tagService;
        }

        /// <summary>
        /// Without an interval, the range runs from DateTime.MinValue to DateTime.MaxValue. A null
        /// category list is passed on and later stands for all categories.
        /// </summary>
        public async Task GetCSVExportAsync(DateInterval? dateInterval = null, IList<Category> categories = null)
        {
            ShowProgress.Invoke(Text.Current.ExportProgress);

            var di = dateInterval ?? DateInterval.Create(System.DateTime.MinValue.Date, false, System.DateTime.MaxValue.Date, true);

            string result = CSVPrefix;
            // Each table is built on a thread-pool task and awaited before the next one starts.
            // The tables are therefore built one after another, in output order, without blocking
            // the caller.
            result += await Task.Run(() => TransactionsToCSV(di, categories));
            result += await Task.Run(() => IncomeSourcesToCSV());
            result += await Task.Run(() => AccountsToCSV(true));
            result += await Task.Run(() => ExpenseToCSV());
            result += await Task.Run(() => TagsToCSV());

            // Both events fire only when every table succeeds; an exception in any step skips
            // them.
            HideProgress.Invoke();
            ExportToCSVCompleted.Invoke(result);
        }

        /// <summary>
        /// The formatter always gets the title's length of 11 as the column count, even when the
        /// source is empty and no title row was inserted.
        /// </summary>
        private string TransactionsToCSV(DateInterval dateInterval, IList<Category> forCategories)
        {
            var source = GetExportTransactions(dateInterval, forCategories);

            var title = GetExportTransactionsTitle();
            if (source.Any())
                source.Insert(0, title);

            return csvFormatter.DataToCSV(source, title.Count());
        }

        public string IncomeSourcesToCSV()
        {
            var source = GetExportIncomeSources();

            var title = GetIncomeSourcesTitle();
            if (source.Any())
                source.Insert(0, title);

            return csvFormatter.DataToCSV(source, title.Count());
        }

        /// <summary>
        /// Combines accounts, income debts, debts and goals, and passes fullDump to every lookup.
        /// Union drops entries that are equal under the category's default equality. Each row has
        /// four columns: name, amount, icon and currency.
        /// </summary>
        public string AccountsToCSV(bool fullDump = false)
        {
            var source = new List<string[]>();
            var allAccounts = _categoryService.Get(CategoryType.Account, fullDump).
                Union(_categoryService.Get(CategoryType.DebtIncome, fullDump)).
                Union(_categoryService.Get(CategoryType.Debt, fullDump)).
                Union(_categoryService.Get(CategoryType.Goal, fullDump));

            foreach (var acc in allAccounts)
            {
                var columns = new[] {
                        acc.Name,
                        acc.Amount.ToString(),
                        acc.Icon,
                        acc.CurrencyId
                    };
                source.Add(columns);
            }

            var title = GetExportExpensesTitle();
            if (source.Any())
                source.Insert(0, title);

            return csvFormatter.DataToCSV(source, title.Count());
        }

        public string ExpenseToCSV()
        {
            var source = GetExportExpenses();

            var title = GetExpenseTitle();
            if (source.Any())
                source.Insert(0, title);

            return csvFormatter.DataToCSV(source, title.Count());
        }

        public string TagsToCSV()
        {
            var source = GetExportTags();

            var title = GetTagTitle();
            if (source.Any())
                source.Insert(0, GetTagTitle());

            return csvFormatter.DataToCSV(source, title.Count());
        }


        /// <summary>
        /// Produces one row per income category: name, limit amount, the sum of SourceAmount
        /// received so far, icon and currency.
        /// </summary>
        public IList<string[]> GetExportIncomeSources()
        {
            var exportSource = new List<string[]>();

            foreach (var category in _categoryService.Get(CategoryType.Income))
            {
                // The window runs from DateTime.MinValue to the start of tomorrow. Only
                // transactions whose source is this category are kept, so those where it is the
                // destination are not counted.
                var source = transactionService
                    .GetForCategory(category.Uid, System.DateTime.MinValue.Date, System.DateTime.Now.Date.AddDays(1))
                    .Where(c => c.SourceUid == category.Uid).ToList();

                decimal amountSum = 0;
                foreach (var transaction in source)
                {
                    amountSum += transaction.SourceAmount;
                }

                var name = category.Name;
                var amount = category.LimitAmount.ToString();
                var currentAmount = amountSum.ToString();
                var icon = category.Icon;
                var currency = category.CurrencyId;

                var columns = new[] { name, amount, currentAmount, icon, currency };
                exportSource.Add(columns);
            }

            return exportSource;
        }

        /// <summary>
        /// Only expense categories with an empty ParentUid get a row. The sum adds
        /// DestinationAmount over transactions whose destination is exactly that category.
        /// </summary>
        protected virtual IList<string[]> GetExportExpenses()
        {
            var source = new List<string[]>();

            foreach (var category in _categoryService.Get(CategoryType.Expense).Where(c => string.IsNullOrEmpty(c.ParentUid)))
            {
                var transactions = transactionService
                    .GetForCategory(category.Uid, System.DateTime.MinValue.Date, System.DateTime.Now.Date.AddDays(1));
                var transactionFiltered = transactions.Where(c => c.DestinationUidVer2 == category.Uid).ToList();
                decimal amountSum = 0;
                amountSum += transactionFiltered.Sum(t => t.DestinationAmount);

                var name = category.Name;
                var amount = category.LimitAmount.ToString();
                var currentAmount = amountSum.ToString();
                var icon = category.Icon;
                var currency = category.CurrencyId;

                var columns = new[] { name, amount, currentAmount, icon, currency };
                source.Add(columns);
            }

            return source;
        }

        /// <summary>
        /// For each tag, sums DestinationAmount over every transaction that carries the tag, with
        /// no date limit.
        /// </summary>
        protected virtual IList<string[]> GetExportTags()
        {
            var source = new List<string[]>();

            foreach (var tag in _tagService.GetAll())
            {
                var tran = new List<Transaction>();
                tran.AddRange(transactionService.GetByTagUid(tag.Uid));
                var columns = new[] { 
                        tag.Name, 
                        tran.Sum(t => t.DestinationAmount).ToString()
                    };
                source.Add(columns);
            }

            return source;
        }

        protected virtual string[] GetTagTitle()
        {
            return new[] { Text.Current.ExportName, Text.Current.ExportReceivedToDate };
        }

        /// <summary>
        /// Without a category list, all categories from GetAll(false, true) are used. An empty list
        /// of uids yields no rows.
        /// </summary>
        protected virtual IList<string[]> GetExportTransactions(DateInterval dateInterval, IList<Category> forCategories)
        {
            var source = new List<string[]>();

            var categories = forCategories ?? _categoryService.GetAll(false, true);
            var uids = categories.Select(c => c.Uid);

            if (!uids.Any())
                return source;

            foreach (var transaction in transactionService.GetForCategories(uids, dateInterval.StartDateInclude, dateInterval.EndDateInclude))
            {
                var incomeCategory = _categoryService.Get(transaction.SourceUid);
                var expenseCategory = _categoryService.Get(transaction.DestinationUidVer2);

                // Transactions whose source or destination category cannot be found are left out
                // of the export.
                if (incomeCategory != null && expenseCategory != null)
                {
                    var columns = new string[11];

                    columns[0] = transaction.Date.ToShortDateString();

                    string type = string.Empty;

                    // The destination is checked first. Expense, debt or closed goal gives
                    // Expense; account, income debt or open goal gives Transfer. Only after that
                    // does an Income source give Income, and anything else leaves the type empty.
                    // A move from an income category to an account is therefore labeled Transfer,
                    // not Income.
                    if (expenseCategory.CategoryType == CategoryType.Expense || expenseCategory.CategoryType == CategoryType.Debt || expenseCategory.GoalClosed)
                        type = Text.Current.Expense2;
                    else if (expenseCategory.CategoryType == CategoryType.Account || expenseCategory.CategoryType == CategoryType.DebtIncome ||
                             expenseCategory.CategoryType == CategoryType.Goal)
                        type = Text.Current.Transfer;
                    else if (incomeCategory.CategoryType == CategoryType.Income)
                        type = Text.Current.Income2;

                    columns[1] = type;

                    columns[2] = incomeCategory.Name;
                    columns[3] = expenseCategory.Name;

                    //tags
                    string tags = "";

                    // Tag names are joined with a comma and a space. A transaction without a tag
                    // line gets an empty cell.
                    if (!string.IsNullOrEmpty(transaction.TagLine))
                    {
                        var tagUids = transaction.GetTagUIds();
                        var tagsInfo = _tagService.Get(tagUids);
                        tags = string.Join(", ", tagsInfo.Select(tag => tag.Name));
                    }

                    columns[4] = tags;

                    columns[5] = transaction.SourceAmount.ToString();
                    columns[6] = incomeCategory.CurrencyId;
                    columns[7] = transaction.DestinationAmount.ToString();
                    columns[8] = expenseCategory.CurrencyId;

                    // A null note becomes an empty cell.
                    columns[10] = transaction.Note ?? string.Empty;

                    RepeatingTransactionModel repeating = null;
                    // Periodicity defaults to None and changes only when the repeating parent is
                    // found. A Day period takes the second form of the prefix. The prefix is then
                    // followed by the frequency and the period title, so a frequency of 2 gives
                    // the prefix, then "2", then the title.
                    columns[9] = Text.Current.None;
                    if (!string.IsNullOrEmpty(transaction.RepeatingParentId))
                    {
                        repeating = repeatingTrasnactionService.Get(transaction.RepeatingParentId);
                        if (repeating != null)
                        {
                            var part1 = repeating.Period == RepeatingPeriod.Day ? Text.Current.RepeatEveryTitle2ndForm : Text.Current.RepeatEveryTitle;
                            var part2 = string.Format("{0} {1}", repeating.Frequency, repeating.Period.ToTitle());
                            var periocity = repeating == null ? Text.Current.None : string.Format("{0} {1}", part1, part2);

                            columns[9] = periocity;
                        }
                    }


                    source.Add(columns);
                }

            }

            return source;
        }

        /// <summary>
        /// The order must match the indexes filled in GetExportTransactions: date, type, from, to,
        /// tags, amount, currency, converted amount, its currency, periodicity and note.
        /// </summary>
        protected virtual string[] GetExportTransactionsTitle()
        {
            return new[] {
                Text.Current.ExportData,
                Text.Current.ExportType,
                Text.Current.From,
                Text.Current.To,
                Text.Current.TagsTitle,
                Text.Current.Amount,
                Text.Current.ExportCurrency,
                Text.Current.ExportAmountConverted,
                Text.Current.ExportCurrencyOfConvertion,
                Text.Current.Periodicity,
                Text.Current.Note
            };
        }

        /// <summary>
        /// These five columns match the rows of GetExportIncomeSources. GetExpenseTitle returns the
        /// same labels for GetExportExpenses.
        /// </summary>
        public static string[] GetIncomeSourcesTitle()
        {
            return new[] { Text.Current.ExportName, Text.Current.Budget,
                            Text.Current.ExportReceivedToDate, Text.Current.Icon, Text.Current.ExportCurrency };
        }

        public static string[] GetExpenseTitle()
        {
            return new[] { Text.Current.ExportName, Text.Current.Budget,
                            Text.Current.ExportReceivedToDate, Text.Current.Icon, Text.Current.ExportCurrency };
        }

        /// <summary>
        /// Heads the accounts table in AccountsToCSV and matches its four columns.
        /// </summary>
        public static string[] GetExportExpensesTitle()
        {
            return new[] { Text.Current.ExportName, Text.Current.ExportCurrentAmount,
                          Text.Current.Icon, Text.Current.ExportCurrency };
        }


    }
}
