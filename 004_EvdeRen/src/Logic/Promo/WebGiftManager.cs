/*
 * Decides when to offer a web gift and applies it through IWebGiftProtocol, keeping counters,
 * timestamps and gifted addresses in settings storage. NeedShowGiftInLeftMenu holds the base
 * eligibility. NeedShowGift adds a show limit and a daily gap, both advanced by SetGiftShown.
 * ApplyGift sends the request, and OnGiftApplied maps the reply to a WebGiftResponse, recording
 * the address on success.
 */
using System;

using EvdeRen.Logic;
using EvdeRen.Logic.License;

using Evderen.Logic.Swarm;
using Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.RemoteConfig;

using Data.Shared;

using Logic.Promo.Protocol;
using Logic.RemoteConfig.Settings;

using Proto;

namespace Logic.Promo
{
	public class WebGiftManager:IWebGiftManager
	{
		public WebGiftManager(ILicenseManager licenseManager, IRemoteSetting<WebGift> giftRemoteSetting, 
			ISettingsService settingsService, ISettingsStorage settingsStorage, IDateTimeService dateTimeService,
			IWebGiftProtocol webGiftProtocol)
		{
			this.webGiftProtocol = webGiftProtocol;
			this.dateTimeService = dateTimeService;
			this.giftRemoteSetting = giftRemoteSetting;
			this.settingsStorage = settingsStorage;
			this.settingsService = settingsService;
			this.licenseManager = licenseManager;
		}

		public const string WebGiftShownCounterKey = "WebGiftShownCounterStorageKey";
		public const string WebGiftShownTimestampKey = "WebGiftShownTimestampKey";
		public const string WebGiftEmailStringKey = "WebGiftEmailStringStorageKey";
		public const string WebGiftSuccessfullyAppliedKey = "WebGiftSuccessfullyAplied";

		public bool NeedShowGift()
		{
			// The gift is shown at most twice: counts 0 and 1 pass, and 2 stops it.
			var webGiftShownCounter = settingsStorage.GetInt(WebGiftShownCounterKey) < 2;
			var needShowBaseGift = NeedShowGiftInLeftMenu();

			var timestamp = settingsStorage.GetLong(WebGiftShownTimestampKey);
			// Needs a full day since the last show, not just a new calendar date. Shown at 22:00
			// and checked at 21:00 the next day is 23 hours, so Days is 0 and the gift stays
			// hidden.
			var localDateTime = timestamp == 0 || (dateTimeService.Now - new DateTime(timestamp)).Days >= 1;

			return needShowBaseGift && webGiftShownCounter && localDateTime;
		}

		public bool NeedShowGiftInLeftMenu()
		{
			var setting = giftRemoteSetting.GetValue();
			var enabled = setting.Enabled;
			var hasNoLicense = !licenseManager.HasLicense;
			var hasNoEmail = String.IsNullOrEmpty(settingsService.EmailForSync);
			// Counts calendar days since first launch, so an app first started on a Monday becomes
			// eligible the following Monday.
			var needSetByRequest = (dateTimeService.Now.Date - settingsService.FirstTimeAppStartDateTime.Date).TotalDays >= 7;
			var successfullyGifted = settingsStorage.GetBool(WebGiftSuccessfullyAppliedKey);

			return enabled && hasNoLicense 
				&& hasNoEmail 
				&& needSetByRequest 
				&& !successfullyGifted;
		}

		public void SetGiftShown()
		{
			int giftShownCounter = settingsStorage.GetInt(WebGiftShownCounterKey);
			giftShownCounter++;
			settingsStorage.SetInt(WebGiftShownCounterKey, giftShownCounter);
			settingsStorage.SetLong(WebGiftShownTimestampKey, dateTimeService.Ticks);
		}

		public bool IsEmailGifted(string email)
		{
			var emails = settingsStorage.GetString(WebGiftEmailStringKey);
			return !string.IsNullOrEmpty(emails) && emails.Contains(email);
		}

		public void ApplyGift(string email, string language, Action<WebGiftResponse> response)
		{
			// The callback is held in one field, so if a second ApplyGift is made before the first
			// reply arrives, both replies go to the newer callback.
			this.response = response;
			webGiftProtocol.ApplyWebGift(email, language, OnGiftApplied);
		}

		void SetGiftedEmail(string email)
		{
			// Each address is appended with a leading separator, so two gifts starting from an
			// empty store give ";a;b".
			string storedEmails = settingsStorage.GetString(WebGiftEmailStringKey);
			storedEmails += ";" + email;
			settingsStorage.SetString(WebGiftEmailStringKey, storedEmails);
			settingsStorage.SetBool(WebGiftSuccessfullyAppliedKey, true);
		}

		/// <summary>
		/// Only GiftApplied records an address, and it takes that address from the response rather
		/// than the request. Every other result, and a missing response, sends the matching failure
		/// code.
		/// </summary>
		void OnGiftApplied(ApplyWebGiftCompletedEventArgs args)
		{
			if(args.HasResponse)
			{
				var responseResult = args.Response.Result;
				if(responseResult == Proto.Result.GiftApplied)
				{
					SetGiftedEmail(args.Response.Email);
					response.SafeRaise(WebGiftResponse.Ok);
				}
				else if(responseResult == Proto.Result.GiftAlreadyApplied)
				{
					response.SafeRaise(WebGiftResponse.AlreadyOwned);
				}
				else if(responseResult == Proto.Result.EmailExists)
				{
					response.SafeRaise(WebGiftResponse.EmailExists);
				}
				else
				{
					response.SafeRaise(WebGiftResponse.Error);
				}
			}
			else
			{
				response.SafeRaise(WebGiftResponse.Error);
			}
		}

		public void DeleteEmailFromGifted(string email)
		{
			var storedEmailString = settingsStorage.GetString(WebGiftEmailStringKey);
			// The match ignores case, and the separator before the address is removed with it:
			// removing b from ";a;b" gives ";a". An address found at position 0 is removed on its
			// own.
			var index = storedEmailString.IndexOf(email, StringComparison.InvariantCultureIgnoreCase);
			if(index != -1)
			{
				storedEmailString = index != 0 ? storedEmailString.Remove(index - 1, email.Length + 1) : storedEmailString.Remove(index, email.Length);
			}
			settingsStorage.SetString(WebGiftEmailStringKey, storedEmailString);
		}

		readonly ILicenseManager licenseManager;
		readonly ISettingsService settingsService;
		readonly ISettingsStorage settingsStorage;
		readonly IRemoteSetting<WebGift> giftRemoteSetting;
		readonly IDateTimeService dateTimeService;
		readonly IWebGiftProtocol webGiftProtocol;

		Action<WebGiftResponse> response;
	}
}
