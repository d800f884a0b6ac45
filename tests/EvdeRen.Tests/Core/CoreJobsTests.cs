using Android.Host;
using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Sms.Parser;
using Logic.Categories;
using Xunit;

namespace EvdeRen.Tests.Core
{
    // One test per job of the core logic, through the services as the app joins them.
    [Collection("Android device")]
    public class CoreJobsTests : IDisposable
    {
        readonly CoreFixture app = new CoreFixture();

        public CoreJobsTests()
        {
            app.Get<ISettingsService>().CurrencyId = "USD";
        }

        public void Dispose() => app.Dispose();

        ICategoryUiController Categories => app.Get<ICategoryUiController>();

        ITransactionController Transactions => app.Get<ITransactionController>();

        Category Add(CategoryType type, string name, string amount = "0", string currency = "USD") =>
            Categories.Create(type, name, "icon", currency, amount) ?? throw new InvalidOperationException(name);

        Category Fresh(Category category) => app.Get<ICategoryService>().Get(category.Uid);

        [Fact]
        public void Expense_moves_account_and_category_amounts()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "100");
            var food = Add(CategoryType.Expense, "Food");

            var transaction = Transactions.Create(wallet, food, "30", "30", "lunch", DateTime.Now);

            Assert.NotNull(transaction);
            Assert.Equal(70m, Fresh(wallet).Amount);
            Assert.Equal(30m, Fresh(food).Amount);

            Transactions.Delete(transaction.Uid);
            Assert.Equal(100m, Fresh(wallet).Amount);
            Assert.Equal(0m, Fresh(food).Amount);
        }

        [Fact]
        public void Transfer_between_accounts_in_two_currencies()
        {
            var dollars = Add(CategoryType.Account, "Dollars", "100");
            var euros = Add(CategoryType.Account, "Euros", "0", "EUR");

            var transfer = Transactions.Create(dollars, euros, "50", "40", "", DateTime.Now);

            Assert.Equal(50m, Fresh(dollars).Amount);
            Assert.Equal(40m, Fresh(euros).Amount);
            Assert.Equal(50m, app.Get<ITransactionService>().Get(transfer.Uid).DefaultAmount);
        }

        [Fact]
        public void Debt_lent_and_paid_off()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "100");
            var bob = Add(CategoryType.Debt, "Bob");
            var debts = app.Get<IDebtService>();

            var lent = Transactions.Create(wallet, bob, "60", "60", "", DateTime.Now, "Bob", DateTime.Now.AddDays(7));
            Assert.Equal(40m, Fresh(wallet).Amount);
            Assert.Single(debts.GetOpenedDebtTransactions());
            Assert.False(debts.IsDebtClosed(lent.Uid));

            debts.PayOffDebt(Fresh(bob), Fresh(wallet), "60", "60", lent);

            Assert.True(debts.IsDebtClosed(lent.Uid));
            Assert.Empty(debts.GetOpenedDebtTransactions());
            Assert.Equal(100m, Fresh(wallet).Amount);
            Assert.Equal(0m, Fresh(bob).Amount);
        }

        [Fact]
        public void Recurring_transaction_creates_its_next_occurrences()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "1000");
            var rent = Add(CategoryType.Expense, "Rent");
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
            Assert.Equal(Enumerable.Range(-3, 5).Select(d => DateTime.Now.Date.AddDays(d)), occurrences.Select(t => t.Date.Date));
            Assert.False(occurrences.Last().IsComplete);
            Assert.Equal(960m, Fresh(wallet).Amount);
        }

        [Fact]
        public void Budget_of_the_current_period()
        {
            var settings = app.Get<ISettingsService>();
            settings.DurationOfPeriod = DurationOfPeriod.Month;
            settings.PeriodStartsAt = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            var wallet = Add(CategoryType.Account, "Wallet", "500");
            var food = Add(CategoryType.Expense, "Food", "300");
            Transactions.Create(wallet, food, "120", "120", "", DateTime.Now);

            var budget = app.Get<IBudgetController>();
            budget.RecalculateAmounts();

            Assert.Equal(120m, Fresh(food).Amount);
            Assert.Equal(380m, budget.GetBalance(DateTime.Now));
            Assert.NotNull(budget.GetCurrentBudget());
        }

        [Fact]
        public async Task Csv_export_of_a_period()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "100");
            var food = Add(CategoryType.Expense, "Food");
            Transactions.Create(wallet, food, "12", "12", "in period", DateTime.Now.AddDays(-1));
            Transactions.Create(wallet, food, "7", "7", "before period", DateTime.Now.AddDays(-40));
            var export = app.Get<IExportService>();
            string csv = null;
            export.ExportToCSVCompleted += result => csv = result;

            await export.GetCSVExportAsync(DateInterval.Create(DateTime.Now.Date.AddDays(-10), true, DateTime.Now.Date, true));

            Assert.Contains("\"in period\"", csv);
            Assert.DoesNotContain("before period", csv);
            Assert.Contains("\"Wallet\"", csv);
        }

        [Fact]
        public void Sms_is_parsed_into_amount_currency_merchant_and_card()
        {
            var card = Add(CategoryType.Account, "Card", "0");
            var banks = app.Get<IBankService>();
            var bank = banks.CreateBankIfNeeded("900");
            app.Get<IPatternRepository>().Insert(new Pattern
            {
                Uid = "merchant", BankUid = bank.Uid, Purpose = PatternPurpose.Merchant, Value = @"Pokupka [\d\s.,]+ RUB (?<merchant>.+?)\. Balans",
            });
            app.Get<ILinkingService>().Create(card.Uid, bank.Uid, "*1234");

            var info = app.Get<ISmsParser>().ParseSmsMessage(new SmsMessageHolder
            {
                PhoneNumber = "900",
                Body = "VISA*1234 Pokupka 1 250.50 RUB PYATEROCHKA. Balans 3000 RUB",
            });

            Assert.Equal(1250.50m, info.Amount);
            Assert.Equal("RUB", info.Currency);
            Assert.Equal("PYATEROCHKA", info.Merchant);
            Assert.Equal("*1234", info.CardNumber);
            Assert.Equal(SmsParsingStatus.Recognized, info.Status);
        }

        [Fact]
        public void Category_create_edit_delete_with_free_limits()
        {
            var expenses = app.Get<ICategoryLimitsFactory>().FromType(CategoryType.Expense);
            for (var i = 0; i < expenses.MaxPosibleFreeCategoriesCount; i++)
            {
                Assert.True(expenses.CanAddCategory());
                Add(CategoryType.Expense, "Expense " + i, "50");
            }
            Assert.False(expenses.CanAddCategory());

            var wallet = Add(CategoryType.Account, "Wallet", "10");
            var edited = Categories.Update(CategoryType.Account, wallet.Uid, "Purse", "icon", "25");
            Assert.Equal("Purse", Fresh(wallet).Name);
            Assert.Equal(25m, edited.Amount);

            var food = Categories.Get(CategoryType.Expense).First();
            Transactions.Create(Fresh(wallet), food, "5", "5", "", DateTime.Now);
            Categories.Delete(food, true);

            Assert.True(expenses.CanAddCategory());
            Assert.Equal(25m, Fresh(wallet).Amount);
            Assert.DoesNotContain(Categories.Get(CategoryType.Expense), c => c.Uid == food.Uid);
        }

        [Fact]
        public void Statistics_for_a_month()
        {
            var wallet = Add(CategoryType.Account, "Wallet", "1000");
            var food = Add(CategoryType.Expense, "Food");
            var taxi = Add(CategoryType.Expense, "Taxi");
            var month = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            Transactions.Create(wallet, food, "30", "30", "", month.AddHours(10));
            Transactions.Create(wallet, taxi, "10", "10", "", month.AddHours(11));
            Transactions.Create(wallet, food, "99", "99", "", month.AddMonths(-1));

            var pie = app.Get<IOldStatisticsService>().GetPieStatistic(
                DateInterval.Create(month, true, month.AddMonths(1), false), global::Data.Statistics.StatisticType.Expenses);

            Assert.Equal(new[] { ("Food", 30m), ("Taxi", 10m) }, pie.Select(s => (s.Name, s.Amount)));
            Assert.Equal(0.75m, pie[0].Percent);
        }

        [Fact]
        public void Settings_are_kept_across_a_restart()
        {
            var settings = app.Get<ISettingsService>();
            settings.CurrencyId = "EUR";
            settings.DurationOfPeriod = DurationOfPeriod.Week;
            settings.NotificationsEnabled = false;
            var deviceUid = settings.DeviceUid;

            Device.DataDir = app.Folder;
            var restarted = new SettingsService(new AndroidSettingsStorage());

            Assert.Equal("EUR", restarted.CurrencyId);
            Assert.Equal(DurationOfPeriod.Week, restarted.DurationOfPeriod);
            Assert.False(restarted.NotificationsEnabled);
            Assert.True(restarted.SoundsEnabled);
            Assert.Equal(deviceUid, restarted.DeviceUid);
        }

        [Fact]
        public void Licence_check_refuses_premium_to_an_unlicensed_user()
        {
            var licence = app.Get<ILicenseManager>();
            var verified = new ManualResetEventSlim();
            Proto.VerifyCompletedEventArgs answer = null;

            licence.VerifyAsync(e => { answer = e; verified.Set(); });

            Assert.True(verified.Wait(TimeSpan.FromSeconds(40)));
            Assert.True(answer.Error != null || answer.Result != Proto.Result.OK);
            Assert.False(licence.HasLicense);
            Assert.False(licence.HasPlatinumLicense);
            Assert.False(app.Get<global::Logic.SaleSpace.ISaleManager>().HasPremiumLicense());
        }
    }
}
