using EvdeRen.Droid;
using Xunit;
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
            if (Directory.Exists(data)) Directory.Delete(data, true);
            var screen = new StringWriter();
            var phone = new Handset(screen) { QuietMillis = 600 };

            phone.Start(data);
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

            screen.GetStringBuilder().Clear();
            phone.Start(data);
            Assert.IsType<MainScreenActivity>(phone.CurrentActivity);
            Assert.Contains(Text.Current.Wallet, screen.ToString());
            Assert.Contains(Text.Current.BankAccount, screen.ToString());
        }
    }
}
