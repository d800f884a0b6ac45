/*
 * Coin progress view contract: set its category and ExpenseColor, read a float progress, and
 * expose its views, its RelativeLayout params and a tag to place it under.
 */
namespace MainScreen.Coins.Progress
{
    using Android.Views;
    using Android.Widget;
    using Evderen.Services.CommonLogic.Enums;
    using EvdeRen.Data;

    public interface ICoinProgressView
    {
        void SetCategory(Category category, ExpenseColor color);

        float GetProgress();

        View GetImageProgress();

        View GetView();

        RelativeLayout.LayoutParams GetLayoutParams();

        string GetViewTagToPlaceUnder();
    }
}
