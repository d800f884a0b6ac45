/*
 * Builds a CSV dump of all transactions followed by top-level categories and delivers it through
 * events rather than a return value. GetDumpAsync raises ShowProgress, builds each section on the
 * thread pool, raises HideProgress, then passes the joined text to ExportToCSVCompleted. Each
 * section maps entities to string rows, puts its header row first when rows exist, and lets the
 * CSV formatter render them with the header's column count.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Evderen.Logic.Transactions.Interfaces;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using static EvdeRen.Logic.IoCContainer;
using EvdeRen.Logic.Tags;
using Logic.Export.Interfaces;
using EvdeRen.Data.Tags;

namespace EvdeRen.Logic
{
    public class DumpService : IDumpService
    {
        /// <summary>
        /// Events start with empty delegates so they can be raised without null checks when nothing
        /// subscribes.
        /// </summary>
        public event Action<string> ExportToCSVCompleted = delegate { };

        public event Action<string> ShowProgress = delegate { };

        public event Action HideProgress = delegate { };

        /// <summary>
        /// A leading sep=, line that tells spreadsheet programs which separator the file uses.
        /// </summary>
        protected const string CSVPrefix = "sep=,\n";
        
        private readonly ITransactionService           transactionService;
        private readonly ICategoryRepository           categoryRepository;
        private readonly ITagServiceNew                tagService;
        private readonly ICsvFormatter                 csvFormatter;

        public DumpService(ITransactionService transactionService,  ICategoryRepository categoryRepository, ITagServiceNew tagService, ICsvFormatter csvFormatter)
        {
            this.csvFormatter = csvFormatter;
            this.tagService = tagService;
            this.categoryRepository = categoryRepository;
            this.transactionService = transactionService;
        }

        public async Task GetDumpAsync()
        {
            this.ShowProgress("Wait please. Dump in progress.");

            // The awaits run in order: transactions are built and finished before categories
            // start, and the text is prefix, then transactions, then categories.
            string data = CSVPrefix +
                          await Task.Run(() => this.GetExportTransactions()) +
                          await Task.Run(() => this.GetExportCategories());

            this.HideProgress();

            this.ExportToCSVCompleted(data);
        }

        private string GetExportTransactions()
        {
            var transactionsData = new System.Collections.Generic.List<string[]>();

            var transactions = this.transactionService.GetAll(true);
            var categories = this.categoryRepository.GetAll();

            foreach (var item in transactions)
            {
                // Categories are searched linearly for each transaction, so cost grows with
                // transactions times categories; an unmatched uid leaves name and currency empty.
                var sourceCategory = categories.FirstOrDefault(c => c.Uid == item.SourceUid);
                var destCategory = categories.FirstOrDefault(c => c.Uid == item.DestinationUidVer2);
                string tags = "";
                // Tags are looked up only when TagLine is non-empty, and their names are joined
                // with a comma and a space.
                if (!string.IsNullOrEmpty(item.TagLine))
                {
                    var tagsFromDB = this.tagService.Get(item.GetTagUIds());
                    tags = string.Join(", ", tagsFromDB.Select(tag => tag.Name));
                }

                // Field order must match GetExportTransactionsTitle; the date uses the current
                // culture's short date format.
                var newItem = new[]
                {
                    item.Date.ToShortDateString(),
                    item.TransactionType.ToString(),
                    sourceCategory?.Name ?? "",
                    destCategory?.Name ?? "",
                    tags,
                    item.SourceAmount.ToString(),
                    sourceCategory?.CurrencyId ?? "",
                    item.DestinationAmount.ToString(),
                    destCategory?.CurrencyId ?? "",
                    item.RecurringType.ToString(),
                    item.Note ?? string.Empty,
                    item.Deleted.ToString()
                };

                transactionsData.Add(newItem);
            }

            var transactionsHeader = this.GetExportTransactionsTitle();

            // With no rows the header is left out, so the formatter gets an empty list but still
            // the 12-column count.
            if (transactionsData.Any())
                transactionsData.Insert(0, transactionsHeader);

            // The column count comes from the header, so it holds even when no data rows exist.
            return this.csvFormatter.DataToCSV(transactionsData, transactionsHeader.Count());
        }

        private string[] GetExportTransactionsTitle()
        {
            var title = new[]
            {
                "date",
                "transactionType",
                "source",
                "destination",
                "tags",
                "sourceAmount",
                "sourceCurrency",
                "destAmount",
                "destCurrency",
                "recurringType",
                "note",
                "deleted"
            };

            return title;
        }

        private string GetExportCategories()
        {
            // Only categories whose ParentUid is null or empty are exported, nine fields each in
            // the same order as GetCategoriesTitle.
            var dataList =
                categoryRepository.GetAll()
                    .Where(p => string.IsNullOrEmpty(p.ParentUid))
                    .Select(category =>
                        new []
                        {
                            category.Name,
                            category.LimitAmount.ToString(),
                            category.Amount.ToString(),
                            category.Icon,
                            category.CurrencyId,
                            category.Deleted.ToString(),
                            category.DeletedWithTransactions.ToString(),
                            category.ExceptFromBalance.ToString(),
                            category.CategoryType.ToString()
                        })
                    .ToList();

            var header = GetCategoriesTitle();
            // Same rule as for transactions: the header appears only when at least one category
            // qualifies.
            if (dataList.Any())
                dataList.Insert(0, header);

            return this.csvFormatter.DataToCSV(dataList, header.Count());
        }

        private string[] GetCategoriesTitle()
        {
            var title = new[]
            {
                "Name",
                "LimitAmount",
                "Amount",
                "Icon",
                "CurrencyId",
                "Deleted",
                "DeletedWithTransactions",
                "ExceptFromBalance",
                "CategoryType"
            };

            return title;
        }
    }
}
