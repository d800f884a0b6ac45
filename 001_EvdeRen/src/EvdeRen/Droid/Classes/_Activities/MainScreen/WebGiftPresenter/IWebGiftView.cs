/*
 * View side of web gift redemption: progress, success, error messages, analytics and closing the
 * dialog.
 */
using Logic.Promo;

namespace EvdeRen.Droid.Classes._Activities.MainScreen.WebGiftPresenter
{
    public interface IWebGiftView
    {
        void LogAnalyticEvent(WebGiftResponse response);

        void ShowWebGiftProgress();

        void DismissWebGiftProgress();

        void ShowWebGiftAppliedSuccesful();

        void ShowWebGiftError(string error);

        void DismissDialog();
    }
}
