using System.Globalization;
using Android.Host;
using EvdeRen.Data;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Synchronization;
using EvdeRen.Tests.Server;
using Evderen.Logic.Transactions.Interfaces;
using Proto;
using Services.CommonLogic.Common;
using System.Text.RegularExpressions;
using Xunit;
using static EvdeRen.Tests.Screens.ScreenFixture;

namespace EvdeRen.Tests.Screens
{
    // Settings, passcode, bank SMS, sign-in, sync, premium and notifications as the user meets them, against the server replacement.
    [Collection("Android device")]
    public class SettingsAccountTests : IClassFixture<ServerFixture>
    {
        readonly StringWriter screen = new();

        static T Get<T>() where T : class => IoCContainer.Container.Resolve<T>();

        static string DataOf(string name) => Path.Combine(AppContext.BaseDirectory, "screens", name);

        [Fact]
        public void CurrencyAndLanguageAreKeptAcrossARestartAndThePeriodIsPremium()
        {
            var phone = StartAtMainScreen("settings", screen);
            var culture = CultureInfo.CurrentCulture;
            // Only the restart below sees the German culture. It is restored in finally so that
            // later tests keep theirs. The currency chosen at the first start must stay USD.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");   // the phone now speaks German, whose region pays in euros
            try
            {
                phone.Start(DataOf("settings"));
                Assert.Equal("USD", Get<ICurrencyService>().DefaultCurrencyCode);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }

            // List positions pick the currency and the language. The assertions below show them as
            // EUR and French.
            phone.Do(screen, "start SettingsActivity", "tap currencyRow", "item dialog_list_view 2", "tap languageRow", "item dialog_list_view 5");
            Assert.Contains("Redémarrez", screen.ToString());
            // The budget period row is premium, so the pitch opens instead.
            Assert.Contains("== PremiumPitchActivityNew", phone.Do(screen, "tap budgetPeriodRow"));

            // The restart is what loads the saved currency and language.
            phone.Start(DataOf("settings"));
            Assert.Equal("EUR", Get<ICurrencyService>().DefaultCurrencyCode);
            Assert.Contains("\"Paramètres\"", screen.ToString());
        }

        [Fact]
        public void PasscodeIsAskedAtTheNextStartAndOnlyTheRightOnePasses()
        {
            var phone = StartAtMainScreen("passcode", screen);
            // The code is typed twice: once to set it, once to confirm it.
            phone.Do(screen, "start SettingsActivity", "tap passcodeRow",
                "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4",
                "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4");
            Assert.IsType<SettingsActivity>(phone.CurrentActivity);

            phone.Start(DataOf("passcode"));
            Assert.IsType<PasscodeActivity>(phone.CurrentActivity);
            // A wrong code keeps the passcode screen up.
            Assert.Contains(Text.Current.WrongPasscode, phone.Do(screen, "tap passcode_9", "tap passcode_9", "tap passcode_9", "tap passcode_9"));
            Assert.IsType<PasscodeActivity>(phone.CurrentActivity);
            phone.Do(screen, "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
        }

        // Nothing linked yet, the drawer's SMS item opens the bank SMS settings, whose wizard links the card of a received SMS to the
        // bank account (its coin tapped, the SMS's sender, the card number typed); the SMS panel's coin (named after the linked
        // account) is dropped on its own account, then on an expense.
        [Fact]
        public void BankSmsIsParsedShownAndBecomesATransaction()
        {
            var phone = StartAtMainScreen("sms", screen);
            const string Sms = "sms 900 \"VISA1234 Покупка 250р Magnit Баланс 1750р\"";
            // the card page's "Enter manually" is offered once that page shows, not on the pages before it
            Assert.DoesNotContain("#sms_wizard_number_menu_manual_input", phone.Do(screen, Sms, "item drawer_list 6", "tap thirdFab", "tap coin " + Text.Current.BankAccount));
            var linked = phone.Do(screen, "item list 0", "dialog " + Text.Current.GotItAlert,
                "tap sms_wizard_number_menu_manual_input", "type EditTextDialogContent VISA1234", "dialog " + Text.Current.SaveButton);
            Assert.Contains($"#categoryName \"{Text.Current.BankAccount}\"", linked);
            var account = Category(Text.Current.BankAccount);
            // the bank and its SMS patterns come from the server
            Assert.True(SpinWait.SpinUntil(() => Get<IPatternService>().SelectByBankWithPurpose(Get<IBankService>().FindByPhoneNumber("900").Uid,
                Evderen.Services.CommonLogic.Sms.Parser.PatternPurpose.Merchant).Any(), 5000));

            // The same SMS again, now that the bank's patterns are known. Single proves the first
            // one, sent before linking, is not among the recognized ones.
            var shown = phone.Do(screen, Sms);
            Assert.Contains("notification", shown);
            var sms = Get<ISmsService>().GetRecognizedSms().Single();
            Assert.Equal((250m, "RUB", "Magnit", "VISA1234", account.Uid), (sms.Amount, sms.Currency, sms.Merchant, sms.CardNumber, sms.CategoryUid));

            // dropped on its own account, the SMS coin opens its transaction with the source to choose
            var own = phone.Do(screen, "back", $"drop {account.Name} {account.Name}");
            Assert.Contains("#btn_source \"  ???  \"", own);
            Assert.Contains($"#btn_destination \"{account.Name}\"", own);
            phone.Do(screen, "back", "item drawer_list 6", $"drop {account.Name} {Text.Current.Groceries}", "tap btn_done");
            var expense = Get<ITransactionService>().GetAll(false).Single(t => !t.Virtual);
            Assert.Equal((account.Uid, Category(Text.Current.Groceries).Uid), (expense.SourceUid, expense.DestinationUid));
            Assert.True(expense.SourceAmount > 0);
        }

        [Fact]
        public async Task SignInRefusesAWrongPasswordRestoresOnlyAKnownEmailAndWithoutLicenceEndsUnsynced()
        {
            var phone = StartAtMainScreen("signin", screen);
            // Registering signs the phone in, so it logs out first and the sign-in screen starts
            // signed out.
            var signUp = await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => Get<IAuthController>().RegisterAndroid("walker@example.com", "secret12", e => done(e)));
            Assert.True(ResponseValidator.IsValid(signUp));
            Get<IAuthController>().Logout();

            phone.Do(screen, "tap drawer_header_login_btn", "type email_field walker@example.com", "type password_field wrong", "tap login_btn");
            Assert.Contains(Text.Current.WrongCredential, screen.ToString());
            // A known e-mail gets the "check mail" answer; the unknown one next is refused.
            Assert.Contains(Text.Current.CheckMail, phone.Do(screen, "dialog OK", "tap retrive_password_lbl"));
            Assert.Contains(Text.Current.EmailNotExists, phone.Do(screen, "dialog OK", "type email_field nobody@example.com", "tap retrive_password_lbl"));

            phone.Do(screen, "dialog OK", "type email_field walker@example.com", "type password_field secret12", "tap login_btn");
            // The right password signs in, but without a licence the pitch follows. Leaving it
            // shows that sync has expired and keeps no session key.
            Assert.Contains("== PremiumPitchActivity", screen.ToString());
            Assert.Contains(Text.Current.ExpiredSubscriptionSync, phone.Do(screen, "back"));
            Assert.False(Get<ILicenseManager>().HasLicense);
            Assert.True(string.IsNullOrEmpty(Get<ISettingsService>().SessionKeyForSync));
        }

        // Signed in (the session kept at a new start), the profile saves a new e-mail and password, which the server then
        // takes at sign-in; an e-mail another account uses is refused; log out clears the session.
        [Fact]
        public async Task ProfileChangesTheLoginAndLogsOut()
        {
            var phone = StartAtMainScreen("profile", screen);
            foreach (var email in new[] { "taken@example.com", "owner@example.com" })
                Assert.True(ResponseValidator.IsValid(await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => Get<IAuthController>().RegisterAndroid(email, "secret12", e => done(e)))));
            // The restart loads the session the registration kept.
            phone.Start(DataOf("profile"));

            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1", "type email_edit_txt taken@example.com", "type pass_edit_txt newpass1", "tap save_btn");
            Assert.Contains(Text.Current.EmailAlreadyInUse, shown);
            // The password typed at the refused attempt is still in its field, so this save also
            // sets newpass1, which the sign-in below uses.
            phone.Do(screen, "dialog OK", "type email_edit_txt new@example.com", "tap save_btn");
            Assert.Equal("new@example.com", Get<ISettingsService>().EmailForSync);

            phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1", "tap logout", "dialog " + Text.Current.LogoutBtn);
            Assert.True(string.IsNullOrEmpty(Get<ISettingsService>().SessionKeyForSync));
            // Reaching the pitch shows the server took the new e-mail and password.
            Assert.Contains("== PremiumPitchActivity", phone.Do(screen, "type email_field new@example.com", "type password_field newpass1", "tap login_btn"));
        }

        // Sync begins behind the licence gate, which stays shut: phone A's categories and a transaction, built and sent
        // as SynchronizationService sends them, reach phone B, which signs in, erases its own data and syncs (DeleteLocalDataAndSync).
        [Fact]
        public async Task SyncCarriesOnePhonesCategoriesAndBalancesToAnother()
        {
            var phone = StartAtMainScreen("syncA", screen);
            phone.Do(screen, $"drop {Text.Current.Wallet} {Text.Current.Groceries}", "tap btnNumpadFive", "tap add_transaction_screen_tv_btn_today", "back", "back");
            await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => Get<IAuthController>().RegisterAndroid("ann@example.com", "secret12", e => done(e)));
            // Sent directly, because the app's own sync stays behind the licence gate.
            Assert.True(ResponseValidator.IsValid(await SendAsTheSyncServiceDoes()));
            var onA = Balances();

            // Phone B starts from a fresh copy of the template, and from here Get resolves phone
            // B's services.
            StartAtMainScreen("syncB", screen);
            await ServerFixture.Wait<LoginAndroidCompletedEventArgs>(done => Get<IAuthController>().LoginAndroid("ann@example.com", "secret12", e => done(e)));
            Get<ISynchronizationService>().DeleteLocalDataAndSync();
            // Erasing leaves no categories at all until the sync brings A's back.
            Assert.Empty(Balances());
            Assert.True(ResponseValidator.IsValid(await SendAsTheSyncServiceDoes()));
            // Each entry joins name, type and amount, sorted by name, so equal strings mean the
            // same categories with the same amounts.
            Assert.Equal(onA, Balances());
            Assert.False(Get<ILicenseManager>().HasLicense);
        }

        static Task<SyncCompletedEventArgs> SendAsTheSyncServiceDoes() => ServerFixture.Wait<SyncCompletedEventArgs>(done =>
            ((SynchronizationService)Get<ISynchronizationService>()).SyncAsync(Get<ISyncBuilder>().Build(),
                new SyncState { Callback = e => done(e), LocalSyncTimestamp = Get<IDateTimeService>().UtcTicks }));

        static string Balances() => string.Join("; ", Get<ICategoryService>().GetAll(false).OrderBy(c => c.Name).Select(c => $"{c.Name} {c.CategoryType} {c.Amount}"));

        [Fact]
        public void PurchaseFromThePitchEndsUnpaidAndGrantsNothing()
        {
            var phone = StartAtMainScreen("premium", screen);
            // each button shows the price of its own product in the store's table (2.99, 19.99, 49.99)
            Assert.Matches("(?s)#onemonth_info_txt \"\\S+ 3 /.*#oneyear_info_txt \"\\S+ 20 /.*#unlimited_info_txt \"\\S+ 50 /",
                phone.Do(screen, "start PremiumPitchActivityNew"));

            // and asks the store for it (the tap's analytics event names the product)
            var log = new StringWriter();
            var console = Console.Out;
            // The analytics event is written to the console. It is captured only for the taps and
            // put back in finally.
            Console.SetOut(log);
            try { phone.Do(screen, "tap onemonth_btn", "tap oneyear_btn", "tap unlimited_btn"); }
            finally { Console.SetOut(console); }
            // Three distinct product ids: each button asks for its own product.
            Assert.Equal(3, Regex.Matches(log.ToString(), @"ProductId=([^;]+)").Select(m => m.Groups[1].Value).Distinct().Count());
            Assert.IsType<PremiumPitchActivityNew>(phone.CurrentActivity);
            Assert.False(Get<ILicenseManager>().HasLicense);
        }

        // the feed's promo cards are fetched at the start's sync, in the phone's language, and show in the feed as news cards
        // under a subject of their own; a card's button opens its link in a browser; closing one is premium (the pitch comes):
        // behind the gate, the card hidden leaves the feed
        [Fact]
        public void PromoCardsArriveFromTheServerInThePhonesLanguageAndCloseInTheFeed()
        {
            var phone = StartAtMainScreen("promo", screen);
            var promo = Get<global::Logic.Feed.Snippets.IPromoCardsService>();
            Assert.True(SpinWait.SpinUntil(() => promo.GetSnippets().Any(), 5000));
            // The card delivered by the start's sync, told apart by its UId prefix.
            var sync = promo.GetSnippets().Single(s => s.UId.StartsWith("card-sync-"));

            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1");
            Assert.Contains("#FeedNewsCardTitleTextView \"" + sync.Title + "\"", shown);
            // The card's UId is never shown to the user.
            Assert.DoesNotContain("\"" + sync.UId + "\"", shown);
            Assert.Contains("-- to another app: Intent { act=android.intent.action.VIEW dat=https://", phone.Do(screen, "tap " + sync.ActionTitle));
            Assert.Contains("== PremiumPitchActivityNew", phone.Do(screen, "tap FeedNewsCardCloseButton", "dialog " + Text.Current.HideAd));
            phone.Do(screen, "back");
            // Closing from the feed only brings the pitch, so the card is hidden through the
            // service and the feed is redrawn by hand.
            promo.HideSnippet(sync.UId);
            ((FeedActivity)phone.CurrentActivity).UpdateFeedSnippetCards();
            Assert.DoesNotContain("\"" + sync.Title + "\"", phone.Do(screen, "screen"));
        }

        /// <summary>
        /// Returns the id of the first notification whose text contains the given text; First
        /// throws when there is none.
        /// </summary>
        static int Shown(string text) => Device.Notifications.First(n => n.Value.ToString().Contains(text)).Key;

        [Fact]
        public void PushAndDueAlarmsBecomeNotificationsThatOpenTheirScreen()
        {
            var phone = StartAtMainScreen("notify", screen);
            phone.Do(screen, "push {\"message\":[{\"Message\":\"Your weekly report\",\"Langauge\":\"en\"}],\"screen\":\"EvdeRen.Droid.FeedActivity\"}");
            Assert.Contains("== FeedActivity", phone.Do(screen, "tap notification " + Shown("Your weekly report")));

            // a daily expense plans tomorrow's; the reminders the app set for the coming days go off
            phone.Do(screen, "back", $"drop {Text.Current.Wallet} {Text.Current.House}",
                "tap btnNumpadFive", "tap btnCalcRecurring", "tap btn_done", "tap add_transaction_screen_tv_btn_today", "back", "back");
            // Fires every alarm due up to three days from today's midnight; the count returned
            // must not be 0.
            Assert.True(Device.FireAlarms(new DateTimeOffset(DateTime.Today.AddDays(3)).ToUnixTimeMilliseconds()) > 0);
            Assert.Contains(Device.Notifications.Values, n => n.ToString().Contains(Text.Current.RetentionNotificationForRegular));
            // The planned transaction's notification names its amount and its category.
            var planned = Shown(string.Format(Text.Current.FutureTransactionNotification, "$\u200e 5", Text.Current.House));
            Assert.Contains("== FeedActivity", phone.Do(screen, "tap notification " + planned));
        }
    }
}
