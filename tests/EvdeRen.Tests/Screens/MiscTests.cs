using Android.Appwidget;
using Android.Content;
using EvdeRen.Data;
using EvdeRen.Droid;
using EvdeRen.Droid.Sms;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Tests.Server;
using Evderen.Services.CommonLogic.Enums;
using Xunit;
using Device = global::Android.Host.Device;
using Handset = global::Phone.Handset;
using static EvdeRen.Tests.Screens.ScreenFixture;

namespace EvdeRen.Tests.Screens
{
    // The drawer, the web gift, the home-screen widget, the rate-us dialog, the e-mail collection screen, goals and the developer console.
    [Collection("Android device")]
    public class MiscTests : IClassFixture<ServerFixture>
    {
        /// <summary>
        /// Collects what the phone prints. Do clears it before each batch, so right after
        /// StartAtMainScreen it holds only the start's output, which the widget test reads.
        /// </summary>
        readonly StringWriter screen = new();

        static ISettingsService Settings => IoCContainer.Container.Resolve<ISettingsService>();

        [Fact]
        public void EachDrawerItemOpensItsScreen()
        {
            var phone = StartAtMainScreen("drawer", screen);
            var screens = new[] { typeof(FeedActivity), typeof(DailyBillActivity), typeof(PieStatActivity), typeof(StatisticsHistoryActivity),
                null, typeof(SmsSettingsActivity), typeof(SettingsActivity), typeof(HelpActivity) };
            // Drawer rows are addressed from 1, so row − 1 indexes the array. The null at the
            // fifth place stands for "rate us", the row the rate-us tests open with "item
            // drawer_list 5".
            for (int row = 1; row <= screens.Length; row++)
            {
                if (screens[row - 1] == null) continue;   // rate us: a dialog, below
                phone.Do(screen, $"item drawer_list {row}");
                Assert.IsType(screens[row - 1], phone.CurrentActivity);
                phone.Do(screen, "back");
            }
        }

        // A week after install an unlicensed user without a profile is offered the web gift; the server refuses the claim.
        [Fact]
        public void WebGiftAWeekAfterInstallIsClaimedAndRefused()
        {
            var phone = StartAtMainScreen("gift", screen);
            // The install date has to be in place before the restart below, which is where the app
            // reads it.
            Settings.FirstTimeAppStartDateTime = DateTime.Now.AddDays(-7);
            phone.Start(Path.Combine(AppContext.BaseDirectory, "screens", "gift"));
            var shown = phone.Do(screen, "tap premium_pitch_close_btn", "type popup_add_email_et nope", "tap dialog_positive_btn");
            Assert.Contains("#popup_add_email_til error \"" + Text.Current.EnterValidEmail + "\"", shown);
            shown = phone.Do(screen, "type popup_add_email_et ann@example.com", "tap dialog_positive_btn");
            Assert.Contains("#dialogContent \"" + Text.Current.ErrorTryLater + "\"", shown);
        }

        // Few stars ask what went wrong and send it by mail; the drawer then drops "rate us".
        [Fact]
        public void RateUsWithFewStarsSendsFeedbackByMail()
        {
            var phone = StartAtMainScreen("rate", screen);
            phone.Do(screen, "item drawer_list 5", "tap rate_us_star_2", "type rate_us_send_et Sync is slow", "tap rate_us_send_btn");

            // The one outgoing intent is a chooser, and the mail itself travels in its
            // EXTRA_INTENT.
            var mail = (Intent)Device.ExternalIntents.Single().Extras.Get("android.intent.extra.INTENT");
            Assert.Equal((Intent.ActionSend, "Sync is slow"), (mail.Action, mail.GetStringExtra(Intent.ExtraText)));
            Assert.True(Settings.IsRateUsPopupShown);
            phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1");
            var shown = phone.Do(screen, "back");
            Assert.DoesNotContain("\"" + Text.Current.RateUs + "\"", shown);
        }

        [Fact]
        public void RateUsWithFiveStarsOpensTheStore()
        {
            var phone = StartAtMainScreen("rate5", screen);
            phone.Do(screen, "item drawer_list 5", "tap rate_us_star_5");

            Assert.StartsWith("market://details?id=", Device.ExternalIntents.Single().Data.ToString());
            // After five stars only the store opens: no dialog stays on screen.
            Assert.Null(Device.OpenDialog);
        }

        // The 15th transaction brings the rate-us dialog up by itself on the way back to the main screen.
        [Fact]
        public void FifteenthTransactionAsksToRate()
        {
            var phone = StartAtMainScreen("rate15", screen);
            // 14 + this transaction = 15, so the dialog comes up. The count then goes back to 0
            // and the shown count to 1.
            Settings.TransactionOperationsCount = 14;
            var shown = phone.Do(screen, $"drop {Text.Current.Wallet} {Text.Current.Groceries}", "tap btnNumpadFive", "tap add_transaction_screen_tv_btn_today",
                "back", "back");   // past the newsletter screen and the pitch that follow the first transaction

            Assert.Contains("#dialog_title \"" + Text.Current.RateUsPopupTitle + "\"", shown);
            Assert.Equal((0, 1), (Settings.TransactionOperationsCount, Settings.RateUsPopupShownCount));
        }

        // The newsletter screen ("Got it" on the first start's expense hint opens it, as `start` does here): the server takes the address.
        [Fact]
        public void NewsletterSubscriptionKeepsTheAddressTheServerTook()
        {
            var phone = StartAtMainScreen("newsletter", screen);
            var shown = phone.Do(screen, "start OnboardingSubscriptionActivity", "type email nope");
            Assert.Contains("#next_btn \"" + Text.Current.NextLbl + "\" (disabled)", shown);

            phone.Do(screen, "type email ann@example.com", "tap next_btn");
            // Waits for the server's answer for at most 50 screens, and stops as soon as another
            // activity shows.
            for (int i = 0; i < 50 && phone.CurrentActivity is OnboardingSubscriptionActivity; i++) phone.Do(screen, "screen");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            Assert.Equal("ann@example.com", Settings.EmailForNewsletter);
        }

        // The main screen puts the balance on the widget; a tap on it opens the app, whose start draws the balance anew.
        [Fact]
        public void WidgetShowsTheBalanceAndOpensTheApp()
        {
            var phone = StartAtMainScreen("widget", screen);
            // The template starts with 120 in the wallet and 3000 in the bank, so the balance is 3
            // 120. The amounts are printed behind a left-to-right mark.
            Assert.Contains($"-- widget: {Text.Current.BalanceLbl} $\u200e 3 120, {Text.Current.ExpenseLbl} $\u200e 0, ", screen.ToString());

            // the first transaction brings the newsletter screen, then the pitch: `back` past both
            var shown = phone.Do(screen, $"drop {Text.Current.Wallet} {Text.Current.Groceries}", "tap btnNumpadFour", "tap btnNumpadTwo", "tap add_transaction_screen_tv_btn_today");
            // 3 120 − 42 = 3 078, and the 42 appears as expense.
            Assert.Contains($"-- widget: {Text.Current.BalanceLbl} $\u200e 3 078, {Text.Current.ExpenseLbl} $\u200e 42, ", shown);
            phone.Do(screen, "back", "back", "tap drawer_view_btn", "item drawer_list 7", "tap widget");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            // The balance on the widget is drawn again by the app's start, not left over from
            // before the tap.
            Assert.Equal(["$\u200e 3 078"], AppWidgetManager.GetInstance(null).Views.Bitmaps[Resource.Id.widget_balance_amount].DrawnText);
        }

        // A goal (made as the new-expense screen makes it) takes no income's coin; the wallet's coin dropped on it puts 50 there,
        // set aside in the wallet (its amount stays, the balance goes down). Its coin opens the feed with the goal's card.
        static Handset GoalWithMoney(string name, StringWriter screen)
        {
            var phone = StartAtMainScreen(name, screen);
            // Target of 1000, so 50 put in later is 5%.
            IoCContainer.Container.Resolve<ICategoryUiController>().Create(CategoryType.Goal, "Car", "Car", "USD", "1000");
            // Dropping an income on a goal opens nothing, so the main screen stays.
            phone.Do(screen, "drop " + Text.Current.Income2 + " Car");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            var shown = phone.Do(screen, "drop " + Text.Current.Wallet + " Car", "tap btnNumpadFive", "tap btnNumpadZero",
                "tap add_transaction_screen_tv_btn_today", "back", "back");
            // 3 120 − 50 set aside = 3 070.
            Assert.Contains("#budget_value \"$\u200e 3 070\"", shown);
            // The wallet still holds 120, but 50 of it is reserved as its LimitAmount.
            Assert.Equal((50m, 120m, 50m), (Category("Car").Amount, Category(Text.Current.Wallet).Amount, Category(Text.Current.Wallet).LimitAmount));
            return phone;
        }

        // The card's button (confirmed: not all accumulated) closes the goal into the account picked: the money goes there.
        [Fact]
        public void GoalGetsMoneyAndClosesIntoAnAccount()
        {
            var phone = GoalWithMoney("goal", screen);
            var shown = phone.Do(screen, $"start FeedActivity FeedActivityTitle=Car TransactionsListExtra_CategoryUid={Category("Car").Uid}",
                "tap CloseGoalBtn", "dialog " + Text.Current.Yes, "item dialog_list_view 1", "dialog " + Text.Current.AlertOK);
            // 50 of 1000 = 5%, which is why the confirmation is asked.
            Assert.Contains("#CloseGoalBtn \"" + Text.Current.Accumulated + " 5%\"", shown);
            Assert.DoesNotContain(IoCContainer.Container.Resolve<ICategoryService>().GetAll(false), c => c.Name == "Car");
            // Wallet 120 − 50 = 70, bank 3000 + 50 = 3050: the reserved 50 leaves the wallet and
            // lands in the account picked.
            Assert.Equal((70m, 3050m), (Category(Text.Current.Wallet).Amount, Category(Text.Current.BankAccount).Amount));
        }

        // "Return savings" (the question names the goal) deletes what was put into the goal; the goal stays, empty.
        [Fact]
        public void GoalSavingsReturnToTheWallet()
        {
            var phone = GoalWithMoney("goal-return", screen);
            var shown = phone.Do(screen, $"start FeedActivity FeedActivityTitle=Car TransactionsListExtra_CategoryUid={Category("Car").Uid}",
                "tap ReturnGoalBtn", "dialog " + Text.Current.Yes);

            Assert.Contains(string.Format(Text.Current.SureWantToReturnAccumulated, "Car"), shown);
            // The goal is back to 0 and the wallet keeps its 120.
            Assert.Equal((0m, 120m), (Category("Car").Amount, Category(Text.Current.Wallet).Amount));
        }

        [Fact]
        public void DeveloperConsoleShowsTheUnlicensedState()
        {
            var phone = StartAtMainScreen("developer", screen);
            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 7", "tap developerRow");

            Assert.IsType<DeveloperActivity>(phone.CurrentActivity);
            // The template was made without a licence.
            Assert.Contains("Premium: False", shown);
        }
    }
}
