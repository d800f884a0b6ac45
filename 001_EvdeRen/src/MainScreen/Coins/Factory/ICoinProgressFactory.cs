/*
 * Factory contract that creates an ICoinProgressView for a Context and a CategoryType.
 */
namespace MainScreen.Coins.Factory
{
    using Android.Content;
    using Evderen.Services.CommonLogic.Enums;
    using Progress;

    public interface ICoinProgressFactory
    {
        ICoinProgressView Create(Context context, CategoryType type);
    }
}
