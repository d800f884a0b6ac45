using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Logic.Transactions.Interfaces;
using EvdeRen.Logic.Transactions.Repeating;
using Evderen.Services.CommonLogic.Enums;
using Device = global::Android.Host.Device;
using Xunit;
using static EvdeRen.Tests.Screens.ScreenFixture;

namespace EvdeRen.Tests.Screens
{
    // Transactions from the main screen: a coin dropped on another coin (the phone's `drop`) opens AddTransactionActivity
    // where the app takes the drop; after the first transaction come the newsletter screen and the pitch, which `back` skips.
    [Collection("Android device")]
    public class TransactionsTests
    {
        /// <summary>
        /// xUnit makes a new class instance for each test, so every test collects its screen output
        /// in its own writer.
        /// </summary>
        readonly StringWriter screen = new();

        /// <summary>
        /// This is the phone's `drop` command: the coin named first is dropped on the coin named
        /// second.
        /// </summary>
        static string Drag(string source, string destination) => $"drop {source} {destination}";

        /// <summary>
        /// This is resolved from the container on every read, not kept, so each assertion asks the
        /// container as it stands at that point.
        /// </summary>
        static ITransactionService Transactions => IoCContainer.Container.Resolve<ITransactionService>();

        [Fact]
        public void ExpenseWithNoteForYesterdayMovesTheAmounts()
        {
            // The name picks the test's data folder under "screens", as the restarts below show.
            var phone = StartAtMainScreen("expense", screen);
            // the app takes no coin from an income onto an expense, nor from an expense onto an account
            phone.Do(screen, Drag(Text.Current.Income2, Text.Current.Groceries), Drag(Text.Current.Groceries, Text.Current.Wallet));
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            // Only the accounts' virtual opening balances exist, so neither refused drop stored a
            // transaction.
            Assert.DoesNotContain(Transactions.GetAll(false), t => !t.Virtual);

            phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.Groceries),   // 1 + 4 x 5 = 25, worked out left to right
                "tap btnNumpadOne", "tap btnCalcPlus", "tap btnNumpadFour", "tap btnCalcMultiply", "tap btnNumpadFive", "tap btnCalcResult",
                "tap btnCalcNote", "type EditTextDialogContent Milk", "tap btnPositive",
                "tap add_transaction_screen_tv_btn_yestarday");
            // This is the first transaction, so the newsletter screen follows instead of the main
            // screen.
            Assert.IsType<OnboardingSubscriptionActivity>(phone.CurrentActivity);

            var shown = phone.Do(screen, "back", "back");   // the newsletter, then the pitch
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            // The wallet opens at 120: 120 - 25 = 95, and Groceries goes from 0 to 25.
            Assert.Equal(95m, Category(Text.Current.Wallet).Amount);
            Assert.Equal(25m, Category(Text.Current.Groceries).Amount);
            var expense = Transactions.GetAll(false).Single(t => !t.Virtual);
            // Only the day is compared, since the stored date may carry a time of day.
            Assert.Equal(("Milk", DateTime.Today.AddDays(-1)), (expense.Note, expense.Date.Date));
            // The amount is shown with a left-to-right mark between the currency sign and the
            // number.
            Assert.Contains("\"$\u200e 95\"", shown);
        }

        [Fact]
        public void IncomeIntoAnAccount()
        {
            var phone = StartAtMainScreen("income", screen);
            // The keys 1 and 0 type 10; OK saves it without a date button.
            phone.Do(screen, Drag(Text.Current.Income2, Text.Current.BankAccount), "tap btnNumpadOne", "tap btnNumpadZero", "tap actionbar_button_ok");

            // The bank account opens at 3000: 3000 + 10 = 3010. The income coin counts up what it
            // gave, 10.
            Assert.Equal(3010m, Category(Text.Current.BankAccount).Amount);
            Assert.Equal(10m, Category(Text.Current.Income2).Amount);
        }

        // Between currencies the screen shows two amounts: the source typed, the destination suggested from the rates.
        [Fact]
        public void TransferToAnAccountInAnotherCurrency()
        {
            var phone = StartAtMainScreen("transfer", screen);
            // This creates a euro account with a zero balance as the destination.
            IoCContainer.Container.Resolve<ICategoryUiController>().Create(CategoryType.Account, "Euro", "Cash", "EUR", "0");
            phone.Do(screen, Drag(Text.Current.BankAccount, "Euro"), "tap btnNumpadOne", "tap btnNumpadZero", "tap btnNumpadZero",
                "tap add_transaction_screen_tv_btn_today");

            // 3000 - 100 typed = 2900.
            Assert.Equal(2900m, Category(Text.Current.BankAccount).Amount);
            var transfer = Transactions.GetAll(false).Single(t => !t.Virtual);
            Assert.Equal(transfer.DestinationAmount, Category("Euro").Amount);
            // The suggested amount comes from the rates, so only a range is checked, not an exact
            // figure.
            Assert.InRange(transfer.DestinationAmount, 1m, 99.99m);
        }
    
        // The feed lists what the user entered, an expense negative, an income positive, and each day's change and available;
        // the accounts' opening balances (virtual, without a source) are no rows of it: they used to show as blank rows whose tap crashed
        // EditTransactionActivity (NullReferenceException in CreateDebtSectionIfNeeded). A daily repeating expense waits as one planned row.
        [Fact]
        public void FeedListsTheTransactionsWithTheDaysChangeButNoOpeningBalances()
        {
            var phone = StartAtMainScreen("feed", screen);
            // The two backs skip the newsletter and the pitch that follow the first transaction;
            // later transactions go straight back to the main screen.
            phone.Do(screen, Drag(Text.Current.Income2, Text.Current.Wallet), "tap btnNumpadFive", "tap btnNumpadZero", "tap btnNumpadZero", "tap add_transaction_screen_tv_btn_today", "back", "back",
                Drag(Text.Current.Wallet, Text.Current.Groceries), "tap btnNumpadFour", "tap btnNumpadTwo", "tap add_transaction_screen_tv_btn_today",
                Drag(Text.Current.Wallet, Text.Current.House), "tap btnNumpadFive", "tap btnCalcRecurring", "tap btn_done", "tap add_transaction_screen_tv_btn_today");
            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1");

            Assert.Contains("#HistoryCardTransactionAmountTextView \"+$\u200e 500\"", shown);
            Assert.Contains("#HistoryCardTransactionUserTitleTextView \"" + Text.Current.Income2 + "\"", shown);
            Assert.Contains("#HistoryCardTransactionAmountTextView \"-$\u200e 42\"", shown);
            // The day's change: +500 - 42 - 5 = +453. The planned House expense counts toward
            // today.
            Assert.Contains("#HistoryCardSummaryPeriodAmountTextView \"+$\u200e 453\"", shown);
            Assert.DoesNotContain("#HistoryCardTransactionAmountTextView \"\"", shown);

            // one more expense: the day's available follows; a row swiped away leaves tomorrow's planned row once
            shown = phone.Do(screen, "back", Drag(Text.Current.Wallet, Text.Current.Groceries), "tap btnNumpadEight", "tap add_transaction_screen_tv_btn_today",
                "tap drawer_view_btn", "item drawer_list 1");
            // Available over both accounts: 3000 + 120 + 500 - 42 - 5 - 8 = 3 565, grouped with a
            // space.
            Assert.Contains("#HistoryCardSummaryAllBalanceAmountTextView \"$\u200e 3 565\"", shown);
            // Swiping row 4 toward the start deletes it.
            shown = phone.Do(screen, "swipe feed_list 4 start");
            Assert.Single(shown.Split('\n'), line => line.Contains("#HistoryCardSummaryAllBalanceAmountTextView \"-\""));
        }

        [Fact]
        public void EditThenDeleteATransactionFromTheFeed()
        {
            var phone = StartAtMainScreen("edit", screen);
            // The two backs skip the newsletter and the pitch after this first transaction.
            phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.Groceries), "tap btnNumpadTwo", "tap btnNumpadFive", "tap add_transaction_screen_tv_btn_today", "back", "back");
            // Two backspaces clear "25" before 30 is typed into the opened row.
            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1", "item feed_list 1",
                "tap btnNumpadBackspace", "tap btnNumpadBackspace", "tap btnNumpadThree", "tap btnNumpadZero", "tap btn_done");

            Assert.Contains("#btn_source \"" + Text.Current.Wallet + "\"", shown);
            Assert.IsType<FeedActivity>(phone.CurrentActivity);
            // 120 - 30 = 90, so the edit moved the difference and did not add a second expense.
            Assert.Equal((90m, 30m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.Groceries).Amount));

            shown = phone.Do(screen, "swipe feed_list 1 start");
            Assert.DoesNotContain(Transactions.GetAll(false), t => !t.Virtual);
            // Deleting gives both amounts back in full.
            Assert.Equal((120m, 0m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.Groceries).Amount));

            // the snackbar's undo brings it back
            Assert.Contains("TextView \"" + Text.Current.TransactionDeleted + "\"", shown);
            // The undo action is tapped by its text, not by an id.
            shown = phone.Do(screen, "tap " + Text.Current.Undo);
            Assert.Contains("#HistoryCardTransactionAmountTextView \"-$\u200e 30\"", shown);
            Assert.Equal((90m, 30m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.Groceries).Amount));
        }

        // A repeating expense: EditRepeatingActivity gives the period ("never" ending), the next occurrence waits as a planned
        // transaction for tomorrow and its alarm brings the notification. Opened on the planned day at 9 o'clock (the phone's
        // time zone moved so), the app sets the day's reminders again and the noon one still comes.
        [Fact]
        public void RepeatingExpenseCreatesTheNextOccurrenceAndItsNotification()
        {
            var zone = Environment.GetEnvironmentVariable("TZ");
            // The offset is chosen so that local time is about 9 o'clock. At 15 UTC: (9 - 15 + 36)
            // % 24 - 12 = -6, so local is UTC-6. Adding 36 keeps the dividend positive for C#'s %,
            // giving offsets from -12 to 11.
            var offset = (9 - DateTime.UtcNow.Hour + 36) % 24 - 12;
            // Etc/GMT names invert the sign, so UTC-6 is written "Etc/GMT+6".
            Environment.SetEnvironmentVariable("TZ", "Etc/GMT" + (offset > 0 ? "-" : "+") + Math.Abs(offset));
            // Without this, TimeZoneInfo.Local keeps the zone it cached before TZ changed.
            TimeZoneInfo.ClearCachedData();
            try { RepeatAt9(); }
            finally { Environment.SetEnvironmentVariable("TZ", zone); TimeZoneInfo.ClearCachedData(); }
        }

        void RepeatAt9()
        {
            var phone = StartAtMainScreen("repeat", screen);
            var shown = phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.House), "tap btnNumpadFive",
                "tap btnCalcRecurring", "tap repeating_settings_row", "tap btnPositive", "tap btn_done", "tap add_transaction_screen_tv_btn_today");

            Assert.Contains("== EditRepeatingActivity", shown);
            var next = Transactions.GetFutureTransactions().Single();
            // The occurrence is planned, not complete, so it has not moved any money yet.
            Assert.Equal((DateTime.Today.AddDays(1), false, 5m), (next.Date, next.IsComplete.Value, next.SourceAmount));
            // Only today's 5 left the wallet: 120 - 5 = 115.
            Assert.Equal(115m, Category(Text.Current.Wallet).Amount);
            // DateTime.Today is local, so this is 13:00 local tomorrow, which is after the noon
            // reminder.
            Device.FireAlarms(new DateTimeOffset(DateTime.Today.AddDays(1).AddHours(13)).ToUnixTimeMilliseconds());
            Assert.Contains(Device.Notifications.Values, n => n.ToString().Contains(string.Format(Text.Current.FutureTransactionNotification, "$\u200e 5", Text.Current.House)));

            // The planned occurrence is moved to today straight in the database, so the restart
            // sees its planned day.
            next.Date = DateTime.Today;
            IoCContainer.Container.Resolve<IDbManager>().Connection.Update(next);
            // Restarting from the same folder makes the app set the day's reminders again.
            phone.Start(Path.Combine(AppContext.BaseDirectory, "screens", "repeat"));
            Device.FireAlarms(new DateTimeOffset(DateTime.Today.AddHours(13)).ToUnixTimeMilliseconds());
            Assert.Contains(Device.Notifications.Values, n => n.ToString().Contains(string.Format(Text.Current.FutureTransactionNotification, "$\u200e 5", Text.Current.House)));
        }

        // A start on a new day: the data folder as yesterday's start left it (the daily expense and its occurrence, the repeat
        // and LastOpenedDate a day back); the next start makes tomorrow's occurrence and sets the daily bill on yesterday.
        [Fact]
        public void NewDayAtStartRepeatsTheDailyExpenseAndSetsTheDailyBill()
        {
            var phone = StartAtMainScreen("new-day", screen);
            phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.House), "tap btnNumpadFive", "tap btnCalcRecurring", "tap btn_done",
                "tap add_transaction_screen_tv_btn_today");
            var db = IoCContainer.Container.Resolve<IDbManager>().Connection;
            // Every stored transaction, repeat and the last-opened date move back one day
            // together, so the data looks as if it were left yesterday.
            foreach (var t in db.Table<Transaction>().ToList()) { t.Date = t.Date.AddDays(-1); db.Update(t); }
            foreach (var r in db.Table<RepeatingTransaction>().ToList()) { r.LastRepeatDate = r.LastRepeatDate.AddDays(-1); db.Update(r); }
            var settings = IoCContainer.Container.Resolve<ISettingsService>();
            settings.LastOpenedDate = settings.LastOpenedDate.AddDays(-1);

            phone.Start(Path.Combine(AppContext.BaseDirectory, "screens", "new-day"));
            // Yesterday's planned occurrence now falls on today, and the start adds the next one
            // for tomorrow.
            Assert.Equal(new[] { DateTime.Today, DateTime.Today.AddDays(1) }, Transactions.GetFutureTransactions().Select(t => t.Date));
            Assert.Equal(DateTime.Today.AddDays(-1), IoCContainer.Container.Resolve<ISettingsService>().DateForDayBill);
        }

        // In the feed a swipe to the end confirms tomorrow's planned occurrence (its amounts move); on a past row it opens
        // the row's repeat, whose done makes one copy.
        [Fact]
        public void FeedConfirmsAPlannedOccurrenceAndRepeatsAPastRow()
        {
            var phone = StartAtMainScreen("confirm", screen);
            // The two backs skip the newsletter and the pitch after the first transaction; the
            // House expense repeats daily from today.
            phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.Groceries), "tap btnNumpadTwo", "tap add_transaction_screen_tv_btn_yestarday", "back", "back",
                Drag(Text.Current.Wallet, Text.Current.House), "tap btnNumpadFive", "tap btnCalcRecurring", "tap btn_done",
                "tap add_transaction_screen_tv_btn_today");
            // Row 1 is tomorrow's planned occurrence, at the top of the feed.
            phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1", "swipe feed_list 1 end");
            Assert.True(Transactions.GetAll(false).Single(t => t.Date == DateTime.Today.AddDays(1)).IsComplete.Value);
            // 120 - 2 - 5 - 5 = 108, and House gets 5 + 5 = 10 once the occurrence is confirmed.
            Assert.Equal((108m, 10m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.House).Amount));

            // Row 7 is yesterday's Groceries row; its repeat adds one more 2: 108 - 2 = 106, and
            // Groceries goes 2 + 2 = 4.
            phone.Do(screen, "swipe feed_list 7 end", "tap btn_done");
            Assert.Equal((106m, 4m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.Groceries).Amount));
        }

        // Opened from the feed (its row shows the repeating mark), the repetition is stopped with EditRepeatingActivity's Delete.
        [Fact]
        public void RepetitionStopsFromTheFeed()
        {
            var phone = StartAtMainScreen("repeat-stop", screen);
            phone.Do(screen, Drag(Text.Current.Wallet, Text.Current.House), "tap btnNumpadFive", "tap btnCalcRecurring", "tap btn_done",
                "tap add_transaction_screen_tv_btn_today", "back", "back", "tap drawer_view_btn", "item drawer_list 1");
            var shown = phone.Do(screen, "item feed_list 1", "tap btnCalcRecurring", "tap repeating_stop_btn", "tap btn_done");

            Assert.Contains("#repeating_stop_btn \"" + Text.Current.Delete + "\"", shown);
            Assert.IsType<FeedActivity>(phone.CurrentActivity);
            // Stopping the repetition deletes the repeat itself, not just its next occurrence.
            Assert.Empty(IoCContainer.Container.Resolve<IRepeatingTransactionService>().GetAll());
        }

        // Lending: debts are premium, so the drop onto the debt coin shows the pitch; behind that gate (the screen the drop opens
        // for a licensed user) the debt screen asks whom and until when; the reminder comes on the pay date; a swipe to the end pays it off.
        [Fact]
        public void LendMoneyThenPayItOff()
        {
            var phone = StartAtMainScreen("debt", screen);
            IoCContainer.Container.Resolve<ICategoryUiController>().Create(CategoryType.Debt, "Debts", "Cash", "", "0");
            phone.Do(screen, Drag(Text.Current.Wallet, "Debts"));
            // Only the start of the pitch activity's name is checked.
            Assert.StartsWith("PremiumPitch", phone.CurrentActivity.GetType().Name);

            // Starting the activity with both coins' uids opens the screen behind the premium gate
            // directly.
            phone.Do(screen, "back", $"start AddTransactionActivity AddTransactionExtra_SourceCategoryUid={Category(Text.Current.Wallet).Uid} AddTransactionExtra_DestinationCategoryUid={Category("Debts").Uid}",
                "tap btnNumpadFour", "tap btnNumpadZero", "tap debt_creditor", "type EditTextDialogContent Bob", "tap btnPositive",
                "tap debt_date", "type DatePicker 2030-01-15", "dialog OK", "tap add_transaction_screen_tv_btn_today");

            var debt = Transactions.GetAll(false).Single(t => !t.Virtual);
            // 120 - 40 lent = 80.
            Assert.Equal(("Bob", new DateTime(2030, 1, 15), 80m), (debt.DebtorCreditor, debt.DebtDeadLine.Date, Category(Text.Current.Wallet).Amount));
            // Alarms up to midnight UTC after the deadline day fire, so the pay-date reminder has
            // come due.
            Device.FireAlarms(new DateTimeOffset(2030, 1, 16, 0, 0, 0, TimeSpan.Zero).ToUnixTimeMilliseconds());
            Assert.Contains(Device.Notifications.Values, n => n.ToString().Contains(string.Format(Text.Current.ReturnDebtNotification, "$\u200e 40")));

            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1", "swipe feed_list 1 end");
            Assert.Contains("== PayOffDebtTransactionActivity", shown);
            phone.Do(screen, "tap btn_action_bar_done");
            Assert.True(IoCContainer.Container.Resolve<IDebtService>().IsDebtClosed(debt.Uid));
            // Paying off brings the 40 back: 80 + 40 = 120.
            Assert.Equal(120m, Category(Text.Current.Wallet).Amount);
        }
    }
}
