/*
 * Redeems a web gift code and reports the outcome to a view. ApplyGift shows progress and hands
 * the code to the gift manager. The manager's reply is posted back through the synchronization
 * context captured at construction, then mapped to a success or error message.
 */
using System;
using System.Threading;
using EvdeRen.Logic;
using Logic.Promo;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid.Classes._Activities.MainScreen.WebGiftPresenter
{
    public class WebGiftPresenter : IWebGiftPresenter
    {
        private readonly IWebGiftView view;
        private readonly SynchronizationContext uiContext;

        public WebGiftPresenter(IWebGiftView view)
        {
            this.view = view;
            // Captured at construction, so the presenter must be created on the UI thread for
            // replies to land there; with no context, replies run on whatever thread the manager
            // calls back on.
            this.uiContext = SynchronizationContext.Current;
        }

        public void ApplyGift(string code, string language)
        {
            view.ShowWebGiftProgress();
            IoCContainer.Container.Resolve<IWebGiftManager>().ApplyGift(code, language, response => RunOnUi(() => OnGiftApplied(response)));
        }

        private void OnGiftApplied(WebGiftResponse response)
        {
            // Progress is dismissed and the event logged before any outcome is shown, whatever the
            // response.
            view.DismissWebGiftProgress();
            view.LogAnalyticEvent(response);

            switch (response)
            {
                case WebGiftResponse.Success:
                    view.ShowWebGiftAppliedSuccesful();
                    view.DismissDialog();
                    break;
                // Both cases share the email-in-use message.
                case WebGiftResponse.EmailAlreadyExists:
                case WebGiftResponse.AlreadyOwned:
                    view.ShowWebGiftError(Text.Current.EmailAlreadyInUse);
                    break;
                case WebGiftResponse.NoInternet:
                    view.ShowWebGiftError(Text.Current.NoInternetConnection);
                    break;
                // Any other response gets the generic try-later error.
                default:
                    view.ShowWebGiftError(Text.Current.ErrorTryLater);
                    break;
            }
        }

        private void RunOnUi(Action action)
        {
            if (uiContext != null)
            {
                uiContext.Post(state => action(), null);
            }
            else
            {
                action();
            }
        }
    }
}
