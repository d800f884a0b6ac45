using EvdeRen.Data;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Xunit;
using Xunit.Abstractions;
using static EvdeRen.Tests.Screens.ScreenFixture;

namespace EvdeRen.Tests.Screens
{
    // The drawer, the widget, the rate-us dialog, the e-mail collection screen and goals, from the main screen.
    [Collection("Android device")]
    public class MiscTests
    {
        readonly StringWriter screen = new();
        readonly ITestOutputHelper output;

        public MiscTests(ITestOutputHelper output) => this.output = output;

        // A goal made on the edit screen gets money dragged from the wallet; its coin opens the feed with the goal's card,
        // whose "accumulated" button (confirmed) closes the goal into the chosen account.
        [Fact]
        public void MoneyPutIntoAGoalIsClosedIntoAnAccount()
        {
            var phone = StartAtMainScreen("goal", screen);
            phone.Do(screen, "tap New expense", "tap categoryTypeRow", "item dialog_list_view 1", "type nameEditText Car",
                "type amountEditText 1000", "tap rightImageButton");
            var car = Category("Car");
            phone.Do(screen, $"start AddTransactionActivity AddTransactionExtra_SourceCategoryUid={Category(Text.Current.Wallet).Uid} AddTransactionExtra_DestinationCategoryUid={car.Uid}",
                "tap btnNumpadFive", "tap btnNumpadZero", "tap add_transaction_screen_tv_btn_today");
            Assert.Equal(50m, Category("Car").Amount);
            var shown = phone.Do(screen, $"start FeedActivity FeedActivityTitle=Car TransactionsListExtra_CategoryUid={car.Uid}", "tap CloseGoalBtn", "dialog " + Text.Current.Yes);
            output.WriteLine(shown);
        }
    }
}
