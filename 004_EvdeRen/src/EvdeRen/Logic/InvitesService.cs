/*
 * Wraps a generated invites client. It sends invitation emails and checks whether an email has
 * received an invite, turning the client's completion events into plain bool callbacks that travel
 * as the async user state. It also decides when the bonus screen is due, using a date kept in
 * settings and the license state.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Logic.License;

namespace EvdeRen.Logic
{
    public class InvitesService : Proto.InvitesServiceClient, IInvitesService
    {
        /// <summary>
        /// Both dependencies are resolved from the IoC container as field initializers, which run
        /// before the constructor body.
        /// </summary>
        private readonly ISettingsService _settingsService = IoCContainer.Container.Resolve<ISettingsService>();
        private readonly ILicenseManager _licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();

        public InvitesService()
        {
            // The handlers are attached once per instance, before any request can be sent.
            CheckEmailCompleted += OnCheckEmailCompleted;
            SendInvitesCompleted += OnSendInvitesCompleted;
        }

        public bool NeedShowBonusScreenForNewUsers
        {
            get { return false; }
        }

        public bool NeedShowBonusScreenForOldUsers
        {
            // The screen is due only after the stored date has passed and while no license is
            // held, so a stored DateTime.MaxValue keeps it off.
            get { return (DateTime.Now > _settingsService.DateForBonusScreen) && !_licenseManager.HasLicense; }
        }

        public void ResetDateForBonusScreen()
        {
            _settingsService.DateForBonusScreen = System.DateTime.MaxValue;
        }

        public void UpdateDateForBonusScreen()
        {
            // Without a license, the screen is set for 13:00 fourteen days after today, so a call
            // at any time on day D gives D+14 at 13:00. With a license, the date is set to
            // DateTime.MaxValue.
            _settingsService.DateForBonusScreen = _licenseManager.HasLicense ? System.DateTime.MaxValue : System.DateTime.Now.Date.AddDays(14).AddHours(13);
        }

        public void SendInvites(string fromEmail, IEnumerable<string> toEmails, Action<bool> callback)
        {
            Proto.InviteRequest.Builder request = Proto.InviteRequest.CreateBuilder();
            request.SetFromEmail(fromEmail);
            request.AddRangeToEmails(toEmails);
            // A setting of "default" sends the system language instead of the app's own.
            request.SetLanguage(_settingsService.ApplicationLanguage == "default"
                ? _settingsService.SystemLanguage : _settingsService.ApplicationLanguage);
            // The callback rides along as the user state and is recovered in
            // OnSendInvitesCompleted.
            SendInvitesAsync(request.BuildPartial(), (object)callback);
        }

        private static void OnSendInvitesCompleted(object sender, Proto.SendInvitesCompletedEventArgs e)
        {
            // If the user state is missing or of another type, the cast gives null and SafeRaise
            // does nothing. Success needs both a SUCCESS code and a response.
            Action<bool> callback = e.UserState as Action<bool>;
            callback.SafeRaise(e.Result == Proto.ResultCode.SUCCESS && e.HasResponse);
        }

        public void CheckFreeMonthAvailability(string email, Action<bool, bool> callback)
        {            
            Proto.CheckEmailRequest.Builder request = Proto.CheckEmailRequest.CreateBuilder();
            request.SetEmail(email);
            CheckEmailAsync(request.BuildPartial(), (object)callback);
        }

        private static void OnCheckEmailCompleted(object sender, Proto.CheckEmailCompletedEventArgs e)
        {
            Action<bool, bool> callback = e.UserState as Action<bool, bool>;
            // On failure or a missing response, both flags are reported as false.
            if (e.HasResponse && e.Result == Proto.ResultCode.SUCCESS)
                callback.SafeRaise(e.Response.InviteReceived, e.Response.CanSendInvite);
            else
                callback.SafeRaise(false, false);
        }
    }
}
