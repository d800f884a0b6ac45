/*
 * Runs the repositories against one SQLite file in a new folder for each test. All repositories
 * share one DbManager. The constructor seeds four USD categories: an account, an expense, a
 * subcategory of that expense and an income. Dispose closes the database before deleting the
 * folder. The sync tests rely on soft deletion: deleted rows drop out of normal queries but stay
 * in GetUpdates with Deleted set.
 */
using Data.Statistics;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.Factories;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Currencies;
using Evderen.Services.CommonLogic.Enums;
using Xunit;

namespace EvdeRen.Tests.Data
{
    // The data layer on a real SQLite file in a temp folder.
    public class DataLayerTests : IDisposable
    {
        /// <summary>
        /// Gives CurrencyRateService fixed rates, with USD at 1 and EUR at 0.5.
        /// </summary>
        class RateTable : ICurrencyValuesStorage
        {
            public Dictionary<string, decimal> SelectRates() => new() { { "USD", 1m }, { "EUR", 0.5m } };
        }

        /// <summary>
        /// The GUID in "N" form gives each test instance its own folder and database file.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "evderen-data-" + Guid.NewGuid().ToString("N"));
        readonly DbManager db;
        readonly CategoryRepository categories;
        readonly TransactionRepository transactions;
        readonly TransactionFactory factory = new TransactionFactory();

        public DataLayerTests()
        {
            Directory.CreateDirectory(folder);
            db = new DbManager(Path.Combine(folder, "evderen.db"));
            categories = new CategoryRepository(db);
            transactions = new TransactionRepository(db, new CurrencyRateService(new RateTable()));
            // A null parent makes a top-level category. "cafe" hangs under "food", which the
            // statistics test rolls up.
            foreach (var (uid, type, parent) in new[] { ("acc", CategoryType.Account, null), ("food", CategoryType.Expense, null),
                         ("cafe", CategoryType.Expense, "food"), ("salary", CategoryType.Income, null) })
            {
                categories.Insert(new Category { Uid = uid, Name = uid, CategoryType = type, ParentUid = parent, CurrencyId = "USD" });
            }
        }

        public void Dispose()
        {
            db.Dispose();
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// The same amount is passed as all three amounts, and the type is always Expense, whatever
        /// the categories are. The tags are tag uids.
        /// </summary>
        Transaction Add(string source, string destination, decimal amount, DateTime date, params string[] tags)
        {
            var transaction = factory.Create(source, destination, amount, amount, amount, date, TransactionType.Expense, null, DateTime.MinValue, null, tags);
            transactions.Insert(transaction);
            return transaction;
        }

        [Fact]
        public void Transaction_is_stored_changed_and_soft_deleted_for_sync()
        {
            // The asserts below show that GetUpdates returns only rows stamped after its argument.
            // Subtracting 1 makes sure this test's own changes are included.
            var start = DbHelper.CurrentTimestamp - 1;
            var transaction = Add("acc", "food", 10m, new DateTime(2026, 3, 5, 14, 30, 0));

            transaction.SourceAmount = 12.5m;
            transaction.Note = "lunch";
            transactions.Update(transaction);
            var stored = transactions.Get(transaction.Uid);
            Assert.Equal(12.5m, stored.SourceAmount);
            Assert.Equal("lunch", stored.Note);
            Assert.Equal(new DateTime(2026, 3, 5, 14, 30, 0), stored.Date);
            Assert.True(stored.IsComplete);

            // The delete is soft: GetAll hides the row, but GetUpdates still returns it once with
            // Deleted set. Querying from that row's own timestamp returns nothing.
            transactions.Delete(transaction.Uid);
            Assert.Empty(transactions.GetAll());
            var update = Assert.Single(transactions.GetUpdates(start));
            Assert.True(update.Deleted);
            Assert.Empty(transactions.GetUpdates(update.Timestamp));
        }

        [Fact]
        public void Category_changes_and_soft_deletion_reach_the_sync_updates()
        {
            var food = categories.Get("food");
            food.Name = "Groceries";
            food.Deleted = true;
            // The timestamp is set by hand before Update, and the query from Timestamp - 1 then
            // returns just this change.
            food.Timestamp = DbHelper.CurrentTimestamp;
            categories.Update(food);

            Assert.DoesNotContain(categories.GetAllExcludeDeleted(), c => c.Uid == "food");
            Assert.Equal("Groceries", Assert.Single(categories.GetUpdates(food.Timestamp - 1)).Name);
            Assert.True(categories.Get("cafe").IsExpenseType && categories.Get("acc").IsAccountType);
        }

        [Fact]
        public void Category_orders_changed_on_handed_out_objects_are_saved()
        {
            // The orders are changed only on the objects handed out here, and UpdateOrders takes
            // no arguments. The repository must therefore save from the objects it returned.
            var list = categories.GetAllExcludeDeleted();
            list.Single(c => c.Uid == "salary").Order = 7;
            categories.UpdateOrders();

            // A second DbManager on the same file reads what was actually saved. "food" still has
            // order 0, so only the changed order was written.
            using var reopened = new DbManager(Path.Combine(folder, "evderen.db"));
            Assert.Equal(7, new CategoryRepository(reopened).Get("salary").Order);
            Assert.Equal(0, new CategoryRepository(reopened).Get("food").Order);
        }

        [Fact]
        public void Queries_by_period_and_by_category()
        {
            // The first transaction, at 23:00 the day before, and the last one, at day + 2, both
            // fall outside GetForPeriod(day, day + 2). So the end of the period is excluded.
            var day = new DateTime(2026, 4, 1);
            Add("acc", "food", 1m, day.AddDays(-1).AddHours(23));
            var inside = Add("acc", "cafe", 2m, day);
            var legacy = Add("salary", "acc", 3m, day.AddDays(1));
            // The transaction from salary to acc loses DestinationUidVer2 but is still found by
            // period and still counted for "acc". That makes four transactions for acc.
            legacy.DestinationUidVer2 = null;
            transactions.Update(legacy);
            Add("acc", "food", 4m, day.AddDays(2));

            Assert.Equal(new[] { 2m, 3m }, transactions.GetForPeriod(day, day.AddDays(2)).Select(t => t.SourceAmount));
            Assert.Equal(new[] { inside.Uid }, transactions.GetForCategories(new List<string> { "cafe" }, day, day.AddDays(3)).Select(t => t.Uid));
            Assert.Equal(4, transactions.GetTransactionsCountForCategory("acc"));
            // The earliest date comes back without its time: 23:00 on 31 March becomes midnight.
            Assert.Equal(day.AddDays(-1), transactions.GetEarliestTransactionDate());

            // Every transaction touches "acc", so all of them go.
            transactions.DeleteForCategory("acc");
            Assert.Empty(transactions.GetForPeriod(DateTime.MinValue, DateTime.MaxValue));
        }

        [Fact]
        public void Tags_on_a_transaction_are_found_and_follow_its_changes()
        {
            var tags = new TagRepositoryNew(db);
            tags.Insert(new TagNew("t1", "work", 1));
            tags.Insert(new TagNew("t2", "trip", 1));
            var transaction = Add("acc", "food", 5m, DateTime.Today, "t1", "t2");

            // The tag uids come back in the order they were attached.
            Assert.Equal(new[] { "t1", "t2" }, transactions.Get(transaction.Uid).GetTagUIds());
            Assert.Single(transactions.GetByTagUid("t2"));

            transaction.RemoveTagUid("t2");
            transactions.Update(transaction);
            Assert.Empty(transactions.GetByTagUid("t2"));
            // After the update, tags.Get turns the remaining uid "t1" into its name.
            Assert.Equal(new[] { "work" }, tags.Get(transactions.Get(transaction.Uid).GetTagUIds()).Select(t => t.Name));

            // Removing a tag's links directly through the link repository also hides it from
            // GetByTagUid.
            new TransactionTagLinkRepository(db).DeleteForTag("t1");
            Assert.Empty(transactions.GetByTagUid("t1"));
        }

        [Fact]
        public void Favourite_tag_binding_is_one_per_tag_and_category_and_unfavouring_is_synced()
        {
            var favorites = new TagFavoriteRepository(db);
            // Binding the same tag and category a second time replaces the first binding and keeps
            // the new Uid rather than adding a row.
            favorites.SetFavorite("t1", "food", 0, 1);
            favorites.Update(new CategoryTagBinding { Uid = "server-uid", TagId = "t1", CategoryId = "food", FavoriteOrder = 3 });

            Assert.Equal("server-uid", Assert.Single(favorites.GetFavoriteBindingsForCategory("food")).Uid);
            // This call takes the category before the tag, the reverse of SetFavorite.
            favorites.DeleteForTagAndCategory("food", "t1");
            Assert.False(favorites.isFavorite("t1", "food"));
            // Unfavouring is soft: the binding is still in GetUpdates with Deleted set.
            Assert.True(Assert.Single(favorites.GetUpdates(0)).Deleted);
        }

        [Fact]
        public void Legacy_sql_of_the_migrations_matches_the_stored_dates()
        {
            var past = Add("acc", "food", 1m, DateTime.Today.AddDays(-3));
            past.IsComplete = false;
            transactions.Update(past);
            var future = Add("acc", "food", 1m, DateTime.Today.AddDays(3));

            // This raw SQL compares Date as text with ToSqlDateString output, so stored dates must
            // use that format. The date 3 days ago matches and 3 days ahead doesn't.
            db.ExecuteNonQuery("UPDATE [Transaction] SET IsComplete = 1 WHERE Date < \"" + DbHelper.ToSqlDateString(DateTime.Today.AddDays(1)) + "\"");
            Assert.True(transactions.Get(past.Uid).IsComplete);
            Assert.False(transactions.Get(future.Uid).IsComplete);
            // In SQL, NULL <> 1 is not true, so all four seeded rows are counted only if new
            // categories store a non-null DeletedWithTransactions.
            Assert.Equal(4, db.FindOne<DbHelper.CountWrapper>("SELECT COUNT(*) As Count FROM [Category] WHERE CurrencyId = \"USD\" AND DeletedWithTransactions <> 1").Count);
        }

        [Fact]
        public void A_new_database_takes_the_migrations_legacy_steps()
        {
            var phones = new PhoneNumberRepository(db);
            Assert.Empty(phones.GetForBank("bank"));

            // These statements must succeed on a fresh database, so the tables they name must
            // exist and AccountInfo must not already have CurrencyId.
            db.ExecuteNonQuery("DELETE FROM [AccountsAnalytic]");
            db.ExecuteNonQuery("ALTER TABLE [AccountInfo] ADD [CurrencyId]");
            db.ExecuteNonQuery("ALTER TABLE [TelephoneNumber] RENAME TO [PhoneNumber]");
            db.Connection.Insert(new global::EvdeRen.Data.Sms.Repositories.PhoneNumber { Uid = "p", BankUid = "bank", Value = "900" });
            Assert.Equal("900", Assert.Single(phones.GetForBank("bank")).Value);
        }

        [Fact]
        public void Expense_statistics_roll_subcategories_up_and_filter_by_tag_name()
        {
            new TagRepositoryNew(db).Insert(new TagNew("t1", "work", 1));
            var day = new DateTime(2026, 5, 10);
            Add("acc", "food", 10m, day);
            Add("acc", "cafe", 5m, day, "t1");
            Add("salary", "acc", 100m, day);
            var stats = new StatisticsRepository(db);
            var period = DateInterval.Create(day.AddDays(-1), true, day.AddDays(1), true);

            // Empty lists mean no filter. The single row is 15: food's 10 plus cafe's 5 rolled up.
            // The income to acc isn't an expense.
            Assert.Equal(15m, Assert.Single(stats.GetExpensesForCategories(new List<string>(), new List<string>(), new List<string>(), period)).Amount);
            // The tag filter takes the name "work", not the uid. It keeps only cafe's 5, which
            // counts under "food".
            Assert.Equal(5m, stats.GetExpensesSum(new[] { "food" }, new[] { "acc" }, new[] { "work" }, period).Amount);
            // Net income is 100 - 15 = 85.
            Assert.Equal(85m, stats.GetNetIncome(new List<string>(), new List<string>(), new List<string>(), new List<string>(), period).Amount);
        }
    }
}
