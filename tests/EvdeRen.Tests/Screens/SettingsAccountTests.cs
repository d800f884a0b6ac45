using Android.Host;
using EvdeRen.Data;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using EvdeRen.Tests.Server;
using Evderen.Logic.Transactions.Interfaces;
using Proto;
using Xunit;
using static EvdeRen.Tests.Screens.ScreenFixture;

namespace EvdeRen.Tests.Screens
{
    // Settings, passcode, bank SMS, sign-in, premium and notifications as the user meets them, against the server replacement.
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
            phone.Do(screen, "start SettingsActivity", "tap currencyRow", "item dialog_list_view 2", "tap languageRow", "item dialog_list_view 5");
            Assert.Contains("Redémarrez", screen.ToString());
            Assert.Contains("== PremiumPitchActivityNew", phone.Do(screen, "tap budgetPeriodRow"));

            phone.Start(DataOf("settings"));
            Assert.Equal("EUR", Get<ICurrencyService>().DefaultCurrencyCode);
            Assert.Contains("\"Paramètres\"", screen.ToString());
        }

        [Fact]
        public void PasscodeIsAskedAtTheNextStartAndOnlyTheRightOnePasses()
        {
            var phone = StartAtMainScreen("passcode", screen);
            phone.Do(screen, "start SettingsActivity", "tap passcodeRow",
                "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4",
                "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4");
            Assert.IsType<SettingsActivity>(phone.CurrentActivity);

            phone.Start(DataOf("passcode"));
            Assert.IsType<PasscodeActivity>(phone.CurrentActivity);
            Assert.Contains(Text.Current.WrongPasscode, phone.Do(screen, "tap passcode_9", "tap passcode_9", "tap passcode_9", "tap passcode_9"));
            Assert.IsType<PasscodeActivity>(phone.CurrentActivity);
            phone.Do(screen, "tap passcode_1", "tap passcode_2", "tap passcode_3", "tap passcode_4");
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
        }

        // The card is linked to the wallet as SmsSettingsActivity.CreateLinking does with the wizard's answer; the drawer's SMS item
        // shows the SMS panel, whose coin (named after the linked account) is dropped on an expense.
        [Fact]
        public void BankSmsIsParsedShownAndBecomesATransaction()
        {
            var phone = StartAtMainScreen("sms", screen);
            var wallet = Category(Text.Current.Wallet);
            Get<ILinkingService>().Create(wallet.Uid, Get<IBankService>().CreateBankIfNeeded("900").Uid, "VISA1234");
            // the bank and its SMS patterns come from the server
            Assert.True(SpinWait.SpinUntil(() => Get<IPatternService>().SelectByBankWithPurpose(Get<IBankService>().FindByPhoneNumber("900").Uid,
                Evderen.Services.CommonLogic.Sms.Parser.PatternPurpose.Merchant).Any(), 5000));

            var shown = phone.Do(screen, "sms 900 \"VISA1234 Покупка 250р Magnit Баланс 1750р\"");
            Assert.Contains("notification", shown);
            var sms = Get<ISmsService>().GetRecognizedSms().Single();
            Assert.Equal((250m, "RUB", "Magnit", "VISA1234", wallet.Uid), (sms.Amount, sms.Currency, sms.Merchant, sms.CardNumber, sms.CategoryUid));

            phone.Do(screen, "item drawer_list 6", $"drop {wallet.Name} {Text.Current.Groceries}", "tap btn_done");
            var expense = Get<ITransactionService>().GetAll(false).Single(t => !t.Virtual);
            Assert.Equal((wallet.Uid, Category(Text.Current.Groceries).Uid), (expense.SourceUid, expense.DestinationUid));
            Assert.True(expense.SourceAmount > 0);
        }

        [Fact]
        public async Task SignInRefusesAWrongPasswordAndWithoutLicenceEndsUnsynced()
        {
            var phone = StartAtMainScreen("signin", screen);
            var signUp = await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => Get<IAuthController>().RegisterAndroid("walker@example.com", "secret12", e => done(e)));
            Assert.True(ResponseValidator.IsValid(signUp));
            Get<IAuthController>().Logout();

            phone.Do(screen, "tap drawer_header_login_btn", "type email_field walker@example.com", "type password_field wrong", "tap login_btn");
            Assert.Contains(Text.Current.WrongCredential, screen.ToString());
            Assert.Contains(Text.Current.CheckMail, phone.Do(screen, "dialog OK", "tap retrive_password_lbl"));

            phone.Do(screen, "dialog OK", "type password_field secret12", "tap login_btn");
            Assert.Contains("== PremiumPitchActivity", screen.ToString());
            Assert.Contains(Text.Current.ExpiredSubscriptionSync, phone.Do(screen, "back"));
            Assert.False(Get<ILicenseManager>().HasLicense);
            Assert.True(string.IsNullOrEmpty(Get<ISettingsService>().SessionKeyForSync));
        }

        [Fact]
        public void PurchaseFromThePitchEndsUnpaidAndGrantsNothing()
        {
            var phone = StartAtMainScreen("premium", screen);
            phone.Do(screen, "start PremiumPitchActivityNew", "tap onemonth_btn", "tap unlimited_btn");
            Assert.IsType<PremiumPitchActivityNew>(phone.CurrentActivity);
            Assert.False(Get<ILicenseManager>().HasLicense);
        }

        // the feed's promo cards are fetched at the start's sync, in the phone's language
        [Fact]
        public void PromoCardsArriveFromTheServerInThePhonesLanguage()
        {
            StartAtMainScreen("promo", screen);
            var promo = Get<global::Logic.Feed.Snippets.IPromoCardsService>();
            Assert.True(SpinWait.SpinUntil(() => promo.GetSnippets().Any(), 5000));
            Assert.Contains(promo.GetSnippets(), s => s.UId.StartsWith("card-sync-"));
        }

        [Fact]
        public void PushAndDueAlarmsBecomeNotificationsThatOpenTheirScreen()
        {
            var phone = StartAtMainScreen("notify", screen);
            phone.Do(screen, "push {\"message\":[{\"Message\":\"Your weekly report\",\"Langauge\":\"en\"}],\"screen\":\"EvdeRen.Droid.FeedActivity\"}");
            var push = Device.Notifications.Values.Single(n => n.ToString().Contains("Your weekly report"));
            push.ContentIntent.Send();
            Device.Drain(250);
            Assert.IsType<FeedActivity>(phone.CurrentActivity);

            // the reminders the app set for the coming days go off
            Assert.True(Device.FireAlarms(new DateTimeOffset(DateTime.Today.AddDays(2)).ToUnixTimeMilliseconds()) > 0);
            Assert.Contains(Device.Notifications.Values, n => n.ToString().Contains(Text.Current.RetentionNotificationForRegular));
        }
    }
}
