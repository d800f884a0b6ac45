/*
 * Runs core jobs end to end on a CoreFixture with USD as the default currency. Categories are made
 * through the UI controller and transactions through the transaction controller, and results are
 * read back from the services. The repeating test checks which occurrences exist and which were
 * charged to the account. The export test captures the CSV from the completion event.
 */
using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Xunit;

namespace EvdeRen.Tests.Core
{
    // Branches of the core jobs the screen tests don't reach: a repetition started in the past, the export's period bounds.
    [Collection("Android device")]
    public class CoreJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own
        /// fixture, folder and database, released in Dispose.
        /// </summary>
        readonly CoreFixture app = new CoreFixture();

        public CoreJobsTests()
        {
            app.Get<ISettingsService>().CurrencyId = "USD";
        }

        public void Dispose() => app.Dispose();

        ICategoryUiController Categories => app.Get<ICategoryUiController>();

        ITransactionController Transactions => app.Get<ITransactionController>();

        /// <summary>
        /// A failed Create returns null, which becomes an exception naming the category, so a setup
        /// failure points at its cause.
        /// </summary>
        Category Add(CategoryType type, string name, string amount = "0", string currency = "USD") =>
            Categories.Create(type, name, "icon", currency, amount) ?? throw new InvalidOperationException(name);

        /// <summary>
        /// Reads the category again from the service, to see the amount as stored after the
        /// transactions.
        /// </summary>
        Category Fresh(Category category) => app.Get<ICategoryService>().Get(category.Uid);

        [Fact]
        public void Recurring_transaction_started_in_the_past_catches_up_its_occurrences()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "1000");
            var rent = Add(CategoryType.Expense, "Rent");
            // Daily from three days ago with RepeatPastTransaction set, so the past occurrences
            // are created too.
            var start = DateTime.Now.Date.AddDays(-3);
            var model = new RepeatingTransactionModel
            {
                Period = RepeatingPeriod.Day,
                Frequency = 1,
                RepeatUntil = DateTime.Now.Date.AddYears(1),
                RepeatPastTransaction = true,
            };

            var first = Transactions.Create(wallet, rent, "10", "10", "", start, repeating: model);

            var occurrences = Transactions.GetForRepeating(Transactions.Get(first.Uid).RepeatingParentId);
            // Five dates, from three days ago through tomorrow: the three past ones, today and the
            // next one ahead.
            Assert.Equal(Enumerable.Range(-3, 5).Select(d => DateTime.Now.Date.AddDays(d)), occurrences.Select(t => t.Date.Date));
            Assert.False(occurrences.Last().IsComplete);
            // Only the four occurrences up to today are charged: 1000 - 4 × 10 = 960.
            Assert.Equal(960m, Fresh(wallet).Amount);
        }

        [Fact]
        public async Task Csv_export_leaves_out_what_is_before_the_period()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "100");
            var food = Add(CategoryType.Expense, "Food");
            Add(CategoryType.Goal, "Car");
            // Yesterday lies inside the last ten days, and 40 days ago does not.
            Transactions.Create(wallet, food, "12", "12", "in period", DateTime.Now.AddDays(-1));
            Transactions.Create(wallet, food, "7", "7", "before period", DateTime.Now.AddDays(-40));
            var export = app.Get<IExportService>();
            string csv = null;
            // The CSV arrives through the completion event, so the handler is attached before the
            // export runs.
            export.ExportToCSVCompleted += result => csv = result;

            await export.GetCSVExportAsync(DateInterval.Create(DateTime.Now.Date.AddDays(-10), true, DateTime.Now.Date, true));

            Assert.Contains("\"in period\"", csv);
            Assert.DoesNotContain("before period", csv);
            // Category names appear even without transactions in the period, as the goal Car
            // shows.
            Assert.Contains("\"Wallet\"", csv);
            Assert.Contains("\"Car\"", csv);
        }
    }
}
