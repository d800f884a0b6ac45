using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;
using Xunit;
using static EvdeRen.Tests.Screens.ScreenFixture;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Tests.Screens
{
    // The history names a debt by the kind of its destination: money from the debt coin into an account was borrowed.
    // Debts are premium (the drop shows the pitch to an unlicensed user): the test starts behind that gate, on the screen the drop opens.
    [Collection("Android device")]
    public class CategoryKindsTests
    {
        readonly StringWriter screen = new();

        [Fact]
        public void BorrowedMoneyShowsWhoFromInTheFeed()
        {
            var phone = StartAtMainScreen("borrow", screen);
            // The debt coin is made through the controller, and the transaction screen is started
            // with both uids, so the test never meets the premium drop.
            IoCContainer.Container.Resolve<ICategoryUiController>().Create(CategoryType.Debt, "Debts", "Cash", "", "0");
            // Source is the debt and destination is the wallet: money was borrowed from Bob.
            phone.Do(screen, $"start AddTransactionActivity AddTransactionExtra_SourceCategoryUid={Category("Debts").Uid} AddTransactionExtra_DestinationCategoryUid={Category(Text.Current.Wallet).Uid}",
                "tap btnNumpadFive", "tap debt_creditor", "type EditTextDialogContent Bob", "tap btnPositive", "tap add_transaction_screen_tv_btn_today");

            var shown = phone.Do(screen, "tap drawer_view_btn", "item drawer_list 1");
            // The feed line is TakeFrom in lower case followed by the creditor's name.
            Assert.Contains(Text.Current.TakeFrom.ToLower() + " Bob", shown);

            // an existing debt's amount follows its transactions: the edit screen doesn't offer it
            shown = phone.Do(screen, $"start EditCategoryActivity EditCategoryExtra_CategoryType={(int)CategoryType.Debt} EditCategoryExtra_CategoryUid={Category("Debts").Uid}");
            Assert.Matches("#amountEditText .*\\(disabled\\)", shown);
        }
    }
}
