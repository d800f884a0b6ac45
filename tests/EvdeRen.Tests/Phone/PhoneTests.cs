using System.Globalization;
using EvdeRen.Droid;
using Xunit;
using Device = global::Android.Host.Device;
using Handset = global::Phone.Handset;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Tests.Phone
{
    // The stand-in device is one static phone: tests that use it share this collection so they don't run at once.
    [CollectionDefinition("Android device", DisableParallelization = true)]
    public class AndroidDeviceCollection
    {
    }

    [Collection("Android device")]
    public class PhoneTests
    {
        // A first start from an empty data folder goes welcome -> "continue for free" -> onboarding balances -> main screen;
        // the next start of the phone goes straight to the main screen with the accounts made at onboarding.
        [Fact]
        public void FirstStartReachesTheMainScreenThroughWelcomeAndOnboarding()
        {
            // under the test's output, emptied before the run (the app's timers may still write after the test ends)
            var data = Path.Combine(AppContext.BaseDirectory, "phone-test-data");
            // An empty folder makes this a first start; otherwise it would open on the main
            // screen.
            if (Directory.Exists(data)) Directory.Delete(data, true);
            var screen = new StringWriter();
            var phone = new Handset(screen) { QuietMillis = 600 };

            phone.Start(data);
            // The welcome screen is the first screen on empty data.
            Assert.IsType<SnippetActivity>(phone.CurrentActivity);
            phone.Run(new StringReader(string.Join("\n",
                "item view_pager 5",
                "tap " + Text.Current.ContinueFoFree,
                "type pocket_amount_edit 120",
                "type bank_amount_edit 3000",
                "tap next_btn",
                "tap popup_pitch_year_close_btn")));
            Assert.Contains("== OnboardingAmountActivity", screen.ToString());
            Assert.Contains("== PremiumPitchActivityYearPopup", screen.ToString());
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);

            // Cleared so the checks below see only the second start's output.
            screen.GetStringBuilder().Clear();
            // Same data folder: a second start, with onboarding already done.
            phone.Start(data);
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            // The wallet and bank accounts shown are the ones onboarding created from the 120 and
            // 3000 typed in.
            Assert.Contains(Text.Current.Wallet, screen.ToString());
            Assert.Contains(Text.Current.BankAccount, screen.ToString());
        }

        // "Continue for free" on a Russian phone sets the reminder to try the SMS feature, shown when its alarm is due
        // (two days on); on an English phone there is none.
        [Theory]
        [InlineData("ru-RU", true)]
        [InlineData("en-US", false)]
        public void SmsFeatureReminderOnlyForARussianLocale(string locale, bool reminded)
        {
            // A folder for each locale, so the two cases never share data.
            var data = Path.Combine(AppContext.BaseDirectory, "phone-test-sms-" + locale);
            if (Directory.Exists(data)) Directory.Delete(data, true);
            var culture = CultureInfo.CurrentCulture;
            // Only the onboarding runs under the test locale; the finally block restores the
            // culture even if a step fails, so other tests never run under it.
            CultureInfo.CurrentCulture = new CultureInfo(locale);
            try
            {
                var phone = new Handset(TextWriter.Null) { QuietMillis = 250 };
                phone.Start(data);
                phone.Run(new StringReader("item view_pager 5\ntap " + Text.Current.ContinueFoFree));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
            // Fires every alarm due up to two days and an hour from now, which passes the two-day
            // reminder.
            Device.FireAlarms(new DateTimeOffset(DateTime.Now.AddDays(2).AddHours(1)).ToUnixTimeMilliseconds());
            Device.Drain(250);
            // The reminder is found by its text among all notifications.
            Assert.Equal(reminded, Device.Notifications.Values.Any(n => n.ToString().Contains(Text.Current.SmsWelcomeText)));
        }
    }
}
