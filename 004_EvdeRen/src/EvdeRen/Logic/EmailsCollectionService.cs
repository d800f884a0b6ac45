/*
 * Sends newsletter subscription and alternative payment instruction requests through the generated
 * service client and reports each outcome to a bool callback. The callback travels as the async
 * call's user state, and the completion handlers, hooked once in the constructor, cast it back. A
 * successful subscription also stores the email returned by the server in settings.
 */
using System;
using Logic;

namespace EvdeRen.Logic
{
    public class EmailsCollectionService : Proto.EmailsCollectionServiceClient, IEmailsCollectionService
    {
        private ISettingsService _settingsService;
        public EmailsCollectionService(ISettingsService settingsService) : base()
        {
            _settingsService = settingsService;

            this.SubscribeCompleted += OnSubscribeCompleted;
            this.SendAlternativePaymentInstructionCompleted += OnSendAlternativePaymentInstructionCompleted;
        }

        public void Subscribe(string email, Action<bool> callback)
        {
            var request = Proto.SubscribeRequest.CreateBuilder();
            request.SetEmail(email);
            // The "default" application language defers to the system language, and "uk" is sent
            // as "ru"; for example, default with system "uk" sends "ru".
            var language = _settingsService.ApplicationLanguage == "default" ? _settingsService.SystemLanguage : _settingsService.ApplicationLanguage;
            request.SetLanguage(language == "uk" ? "ru" : language);
            this.SubscribeAsync(request.BuildPartial(), callback);
        }

        public void SendAlternativePaymentInstruction(string email, Action<bool> callback)
        {
            var request = Proto.SubscribeRequest.CreateBuilder();
            request.SetEmail(email);
            var language = _settingsService.ApplicationLanguage == "default" ? _settingsService.SystemLanguage : _settingsService.ApplicationLanguage;
            request.SetLanguage(language == "uk" ? "ru" : language);
            this.SendAlternativePaymentInstructionAsync(request.BuildPartial(), callback);
        }

        private void OnSendAlternativePaymentInstructionCompleted(object sender, Proto.SendAlternativePaymentInstructionCompletedEventArgs e)
        {
            // Success needs both a response and an OK result; a call that returns no response
            // reports false.
            var success = e.HasResponse && e.Result == Proto.Result.OK;
            (e.UserState as Action<bool>).SafeRaise(success);
        }

        private void OnSubscribeCompleted(object sender, Proto.SubscribeCompletedEventArgs e)
        {
            var success = e.HasResponse && e.Result == Proto.Result.OK;

            var callback = e.UserState as Action<bool>;

            if (success)
            {
                // The email saved is the one echoed in the response, not the one passed to
                // Subscribe.
                _settingsService.EmailForNewsletter = e.Response.Email;
            }

            callback.SafeRaise(success);
        }
    }
}
