using Android.Host;
using EvdeRen.Droid;
using EvdeRen.Droid.Intro;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Tags;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Enums;
using Xunit;
using Handset = global::Phone.Handset;
using static EvdeRen.Tests.Screens.ScreenFixture;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Tests.Screens
{
    // Coins (adding, editing, deleting categories) and analysis (budget, statistics, tags, export) for the unlicensed user.
    // Coins are picked by their text; the coin editor is opened with the intent a tap on a coin in edit mode sends
    // (EditCategoryActivity with the uid, as CategoryItemView.OnClick does).
    [Collection("Android device")]
    public class CoinsAnalysisTests
    {
        readonly StringWriter screen = new();

        static string Edit(string name) =>
            $"start EditCategoryActivity EditCategoryExtra_CategoryType={(int)Category(name).CategoryType} EditCategoryExtra_CategoryUid={Category(name).Uid}";

        // the first transaction (each test makes one) brings the newsletter screen, then the pitch: `back` past both
        static string[] Spend(string from, string to, params string[] digits) =>
            new[] { $"drop {from} {to}" }.Concat(digits.Select(d => "tap btnNumpad" + d)).Concat(new[] { "tap actionbar_button_ok", "back", "back" }).ToArray();

        static bool Pitch(Handset phone) => phone.CurrentActivity.GetType().Name.StartsWith("PremiumPitch");

        [Fact]
        public void NewExpenseWithLimitAndChosenIconAppearsOnTheMainScreen()
        {
            var phone = StartAtMainScreen("coins-expense", screen);
            var shown = phone.Do(screen, "tap " + Text.Current.AddNewExpense, "type nameEditText Pets", "type amountEditText 200",
                "tap selectIconBtn", "item icons_grid 3", "tap rightImageButton");

            var pets = Category("Pets");
            Assert.Equal((CategoryType.Expense, 200m), (pets.CategoryType, pets.LimitAmount));
            Assert.False(string.IsNullOrEmpty(pets.Icon));
            Assert.Contains("== ChooseIconActivity", shown);
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            Assert.Contains("#textName \"Pets\"", shown[shown.LastIndexOf("== MainScreenActivity")..]);
        }

        // The expense screen turns into a goal through its type row; a goal keeps what it wants to accumulate as its limit.
        [Fact]
        public void GoalChosenOnTheNewExpenseScreen()
        {
            var phone = StartAtMainScreen("coins-goal", screen);
            phone.Do(screen, "tap " + Text.Current.AddNewExpense, "tap categoryTypeRow", "item dialog_list_view 1",
                "type nameEditText Vacation", "type amountEditText 1500", "tap rightImageButton");

            var goal = Category("Vacation");
            Assert.Equal((CategoryType.Goal, 1500m, 0m), (goal.CategoryType, goal.LimitAmount, goal.Amount));
        }

        [Fact]
        public void AccountInAnotherCurrencyKeepsItsOpeningAmount()
        {
            var phone = StartAtMainScreen("coins-account", screen);
            phone.Do(screen, "tap " + Text.Current.AddNewAccount, "type nameEditText Euro cash", "type amountEditText 50",
                "tap currencyRow", "item dialog_list_view 2", "tap rightImageButton");

            var euro = Category("Euro cash");
            Assert.Equal((CategoryType.Account, "EUR", 50m), (euro.CategoryType, euro.CurrencyId, euro.Amount));
        }

        // Onboarding made the one free income: a second one shows the pitch and nothing is created; the account type row is premium too.
        [Fact]
        public void FreeLimitsShowThePitchAndCreateNothing()
        {
            var phone = StartAtMainScreen("coins-limit", screen);
            phone.Do(screen, "tap " + Text.Current.AddNewIncome);
            Assert.True(Pitch(phone));

            phone.Do(screen, "back", "tap " + Text.Current.AddNewAccount, "tap categoryTypeRow");
            Assert.True(Pitch(phone));
            Assert.Single(IoCContainer.Container.Resolve<ICategoryService>().Get(CategoryType.Income));

            // ten expenses (goals count too) are the free most
            var categories = IoCContainer.Container.Resolve<ICategoryUiController>();
            categories.Create(CategoryType.Expense, "Pets", "", "USD", "0");
            categories.Create(CategoryType.Expense, "Gifts", "", "USD", "0");
            phone.Do(screen, "back", "back", "tap " + Text.Current.AddNewExpense);
            Assert.IsType<EditCategoryActivity>(phone.CurrentActivity);
            categories.Create(CategoryType.Goal, "Car", "", "USD", "0");
            phone.Do(screen, "back", "tap " + Text.Current.AddNewExpense);
            Assert.True(Pitch(phone));
        }

        // Incomes made while premium (more than the one IncomeLimits leaves free): the drop of one asks which income stays free;
        // "Done" wants one chosen; the one chosen stays free and the others are locked.
        [Fact]
        public void DropOfAnIncomeOverTheFreeLimitAsksWhichStaysFree()
        {
            var phone = StartAtMainScreen("coins-block", screen);
            var categories = IoCContainer.Container.Resolve<ICategoryUiController>();
            categories.Create(CategoryType.Income, "Freelance", "", "USD", "0");
            categories.Create(CategoryType.Income, "Rent", "", "USD", "0");
            phone.Do(screen, $"drop Freelance {Text.Current.Wallet}");
            Assert.IsType<BlockCategoryActivity>(phone.CurrentActivity);

            Assert.Contains(Text.Current.NotEnoughCategoriesAlert, phone.Do(screen, "tap buttonDone"));
            phone.Do(screen, "dialog OK", "item categoriesList 1", "tap buttonDone");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            var incomes = IoCContainer.Container.Resolve<ICategoryService>().Get(CategoryType.Income);
            Assert.Equal(["Freelance"], incomes.Where(c => c.Free).Select(c => c.Name));
        }

        [Fact]
        public void EditedCategoryKeepsNewNameLimitAndIcon()
        {
            var phone = StartAtMainScreen("coins-edit", screen);
            var uid = Category(Text.Current.Groceries).Uid;
            phone.Do(screen, Edit(Text.Current.Groceries), "type nameEditText Food", "type amountEditText 400",
                "tap selectIconBtn", "item icons_grid 7", "tap rightImageButton");

            var food = Category("Food");
            Assert.Equal((uid, 400m), (food.Uid, food.LimitAmount));
            Assert.NotEqual("Groceries", food.Icon);
        }

        // In edit mode (a long press) the first coin's delete button asks: keep the transactions or delete them too.
        [Theory]
        [InlineData("DeleteAllTransactions", 120, true)]
        [InlineData("DeleteOnlyIcon", 320, false)]
        public void DeletedIncomeTakesItsTransactionsOnlyWhenAsked(string button, int wallet, bool transactionDeleted)
        {
            var phone = StartAtMainScreen("coins-delete-" + button, screen);
            phone.Do(screen, Spend(Text.Current.Income2, Text.Current.Wallet, "Two", "Zero", "Zero"));
            var text = button == "DeleteOnlyIcon" ? Text.Current.DeleteOnlyIcon : Text.Current.DeleteAllTransactions;
            phone.Do(screen, "longtap " + Text.Current.Groceries, "tap buttonDelete", "dialog " + text, "screen");

            Assert.Empty(IoCContainer.Container.Resolve<ICategoryService>().Get(CategoryType.Income));
            Assert.Equal(wallet, Category(Text.Current.Wallet).Amount);
            var income = IoCContainer.Container.Resolve<ITransactionService>().GetAll(true).Single(t => t.SourceAmount == 200);
            Assert.Equal(transactionDeleted, income.Deleted);
        }

        // "Planned" is what is left of the period's expense limits; the period's length and start are premium.
        [Fact]
        public void PlannedBudgetIsTheRestOfTheLimitsAndPeriodSettingsArePremium()
        {
            var phone = StartAtMainScreen("coins-budget", screen);
            phone.Do(screen, Edit(Text.Current.Groceries), "type amountEditText 400", "tap rightImageButton");
            var shown = phone.Do(screen, Spend(Text.Current.Wallet, Text.Current.Groceries, "Five", "Zero"));
            Assert.Contains("#plan_value \"$\u200e 350\"", shown[shown.LastIndexOf("== MainScreenActivity")..]);
            Assert.Contains("#textAmountDown \"$\u200e 350\"", shown[shown.LastIndexOf("== MainScreenActivity")..]);
            shown = phone.Do(screen, "start SettingsActivity", "tap budgetRow", "back");   // "show budget" off: the rest under the coin goes
            Assert.DoesNotContain("#textAmountDown \"$\u200e 350\"", shown[shown.LastIndexOf("== MainScreenActivity")..]);

            var settings = IoCContainer.Container.Resolve<ISettingsService>();
            var (duration, start) = (settings.DurationOfPeriod, settings.PeriodStartsAt);
            foreach (var row in new[] { "budgetPeriodRow", "budgetStartDateRow" })
            {
                phone.Do(screen, "start SettingsActivity", "tap " + row);
                Assert.True(Pitch(phone));
                phone.Do(screen, "back", "back");
            }
            Assert.Equal((duration, start), (settings.DurationOfPeriod, settings.PeriodStartsAt));

            // behind the gate, the week set as the period row sets it: an unspent limit becomes the week's share,
            // a goal keeps what was put into it last month
            var categories = IoCContainer.Container.Resolve<ICategoryUiController>();
            categories.Create(CategoryType.Expense, "Pets", "", "USD", "400");
            var car = categories.Create(CategoryType.Goal, "Car", "Car", "USD", "1000");
            IoCContainer.Container.Resolve<ITransactionController>().Create(Category(Text.Current.Wallet), car, "30", "30", "", DateTime.Now.AddMonths(-1));
            settings.DurationOfPeriod = DurationOfPeriod.Week;
            settings.AllSettingsSynchronized = false;
            IoCContainer.Container.Resolve<IBudgetController>().RecalculatePeriodizedLimits();
            Assert.Equal((100m, 30m), (Category("Pets").PeriodizedLimitAmount, Category("Car").Amount));
        }

        [Fact]
        public void StatisticsShowTheMonthsAndTheDaysExpensesAndLockIncomeAndExpenseHistory()
        {
            var phone = StartAtMainScreen("coins-stats", screen);
            phone.Do(screen, Spend(Text.Current.Wallet, Text.Current.Groceries, "Five", "Zero"));
            phone.Do(screen, Spend(Text.Current.Income2, Text.Current.BankAccount, "Five", "Zero", "Zero").SkipLast(2).ToArray());   // no newsletter twice

            var pie = phone.Do(screen, "item drawer_list 3");
            Assert.Contains("#item_statistic_category_title \"Groceries\"", pie);
            Assert.Contains("#item_statistic_category_percent \"100 %\"", pie);
            Assert.Contains("#month_pie_sum \"$\u200e 50\"", pie);
            Assert.Contains($"#month_pie_title \"{DateTime.Now.ToString("MMMM yyyy", Text.CurrentCultureInfo)}\"", pie);
            var incomes = phone.Do(screen, "tap pie_stat_incomes_btn");
            Assert.Contains("#item_statistic_category_title \"" + Text.Current.Income2 + "\"", incomes);
            Assert.Contains("#month_pie_sum \"$\u200e 500\"", incomes);

            var history = phone.Do(screen, "back", "item drawer_list 4");
            Assert.Contains("#averageExpensesValue \" 50\"", history);
            Assert.Contains($"TextView \"{DateTime.Now.ToString("MMM", Text.CurrentCultureInfo)}\"", history);   // the chart's month
            phone.Do(screen, "item view_pager 1");
            Assert.True(Pitch(phone));

            // a user since last month, with incomes on its first two days: the day's bill holds the days from the first
            // transaction's, whatever its hour, and opens on today's
            var lastMonth = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddMonths(-1);
            IoCContainer.Container.Resolve<ISettingsService>().PeriodStartsAt = lastMonth;
            var transactions = IoCContainer.Container.Resolve<ITransactionController>();
            transactions.Create(Category(Text.Current.Income2), Category(Text.Current.BankAccount), "200", "200", "", lastMonth.AddHours(12));
            transactions.Create(Category(Text.Current.Income2), Category(Text.Current.BankAccount), "100", "100", "", lastMonth.AddDays(1).AddHours(12));
            var bill = phone.Do(screen, "back", "back", "item drawer_list 2");
            Assert.Contains("#dailyBillPager page 3/3", bill);
            Assert.Contains("#categoryNameView \"Groceries\"", bill);
        }

        // A category whose expenses carry tags opens its single month statistics: one row per tag, the untagged part apart.
        [Fact]
        public void SingleMonthStatisticsSplitACategoryByTags()
        {
            var phone = StartAtMainScreen("coins-month", screen);
            var (wallet, groceries) = (Category(Text.Current.Wallet), Category(Text.Current.Groceries));
            var milk = IoCContainer.Container.Resolve<ITagControllerNew>().Create("milk");
            var transactions = IoCContainer.Container.Resolve<ITransactionController>();
            transactions.Create(wallet, groceries, "30", "30", "", DateTime.Now, tags: new[] { milk.Id }, tagsOwnerUid: groceries.Uid);
            transactions.Create(wallet, groceries, "20", "20", "", DateTime.Now);

            var shown = phone.Do(screen, "item drawer_list 3", "item month_list_view 0");
            Assert.IsType<SingleMonthStatActivity>(phone.CurrentActivity);
            var month = shown[shown.LastIndexOf("== SingleMonthStatActivity")..];
            Assert.Contains("#item_statistic_category_title \"milk\"", month);
            Assert.Contains("#item_statistic_category_sum \"$\u200e 30\"", month);
            Assert.Contains("#item_statistic_category_title \"" + Text.Current.WithoutTags + "\"", month);
        }

        // Tags on a transaction are premium; the tag editor makes a tag a favourite of the category it was opened for,
        // and a long press on a tag's row deletes it.
        [Fact]
        public void TagsArePremiumOnTheTransactionAndTheEditorMakesFavourites()
        {
            var phone = StartAtMainScreen("coins-tags", screen);
            phone.Do(screen, Spend(Text.Current.Wallet, Text.Current.Groceries, "Five")[0], "tap EditTagsImgBtn");
            Assert.True(Pitch(phone));

            var groceries = Category(Text.Current.Groceries).Uid;
            phone.Do(screen, "back", "back", $"start EditTagsActivityNew EditSubcategoriesExtra_CategoryUid={groceries}",
                "type new_tag_edit milk", "tap add_tag_btn");
            var favourite = Assert.Single(IoCContainer.Container.Resolve<ITagControllerNew>().GetTagScrollPresentation(groceries));
            Assert.Equal(("milk", true), (favourite.Name, favourite.IsFavorite));

            phone.Do(screen, $"start EditTagsActivityNew EditSubcategoriesExtra_CategoryUid={groceries}", "longtap milk", "dialog " + Text.Current.Delete);
            Assert.Empty(IoCContainer.Container.Resolve<ITagControllerNew>().GetTagScrollPresentation(groceries));
        }

        // Export is premium from the settings; the export screen writes the CSV to the card and hands it to a mail app.
        [Fact]
        public void ExportIsPremiumAndWritesThePeriodsTransactions()
        {
            var phone = StartAtMainScreen("coins-export", screen);
            phone.Do(screen, Spend(Text.Current.Wallet, Text.Current.Groceries, "Five", "Zero"));
            phone.Do(screen, "start SettingsActivity", "tap exportRow");
            Assert.True(Pitch(phone));

            phone.Do(screen, "back", "start ExportActivity", "tap done_btn");
            var csv = File.ReadAllText(Path.Combine(Device.ExternalStorageDir, "EvdeRen_export.csv"));
            Assert.Contains("\"Expense\",\"Wallet\",\"Groceries\",\"\",\"50\",\"USD\"", csv);
            Assert.Contains(Device.ExternalIntents, i => i.Action == "android.intent.action.CHOOSER" && i.ToString().Contains("STREAM=content://"));
        }
    }
}
