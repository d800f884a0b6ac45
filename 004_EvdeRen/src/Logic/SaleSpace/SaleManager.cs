/*
 * All sale state lives in settings storage: the activation time in ticks, the day a pitch was last
 * shown and a flag set when a pitch is shown. IsSaleEnabled derives the active window from the
 * activation time on each call. The pitch and deactivation checks build on it, and the remote Sale
 * setting only chooses between promo and default sale types.
 */
using System;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Sale;
using Evderen.Services.CommonLogic.RemoteConfig;
using Logic.RemoteConfig.Settings;
using Services.CommonLogic.Common;

namespace Logic.SaleSpace
{
	// The regular sale: started by a sale push, it lasts SaleDays days for users without a licence.
	public class SaleManager : ISaleManager
	{
		const int SaleDays = 3;
		const string InterfaceAvailableKey = "SaleInterfaceAvailableKey";
		const string SaleActivatedDateKey = "SaleActivatedDateKey";
		const string LastDatePitchShownKey = "SaleLastDatePitchShownKey";
		const string SaleLastStateKey = "SaleLastStateKey";

		readonly IRemoteSetting<Sale> saleSetting;
		readonly IDateTimeService dateTimeService;
		readonly ISettingsStorage settingsStorage;
		readonly ILicenseManager licenseManager;

		public SaleManager(IRemoteSetting<Sale> saleSetting, IDateTimeService dateTimeService,
			ISettingsStorage settingsStorage, ILicenseManager licenseManager)
		{
			this.saleSetting = saleSetting;
			this.dateTimeService = dateTimeService;
			this.settingsStorage = settingsStorage;
			this.licenseManager = licenseManager;
		}

		public bool InterfaceAvailable
		{
			get { return settingsStorage.GetBool(InterfaceAvailableKey); }
			set { settingsStorage.SetBool(InterfaceAvailableKey, value); }
		}

		public bool HasBeenDeactivated
		{
			get
			{
				// Gives true only once after a sale ends following a shown pitch, because the flag
				// is cleared here. Later reads return false until SetPitchShown runs again.
				var deactivated = !IsSaleEnabled() && settingsStorage.GetBool(SaleLastStateKey);
				if (deactivated)
				{
					settingsStorage.SetBool(SaleLastStateKey, false);
				}
				return deactivated;
			}
		}

		public bool IsSaleEnabled()
		{
			var activated = settingsStorage.GetLong(SaleActivatedDateKey);
			// An activation value of 0 means the sale was never activated, and a platinum licence
			// hides the sale regardless of dates.
			if (activated == 0 || licenseManager.HasPlatinumLicense)
			{
				return false;
			}

			var now = dateTimeService.Now;
			var start = new DateTime(activated);
			// For example, activation on Monday at 10:00 keeps the sale enabled until just before
			// Thursday at 10:00. A device clock set earlier than the activation time also gives
			// false.
			return now >= start && now < start.AddDays(SaleDays);
		}

		public void SetPitchShown()
		{
			// Storing midnight ticks lets NeedShowPremiumPitch compare whole days, so the pitch
			// appears at most once per calendar day.
			settingsStorage.SetLong(LastDatePitchShownKey, dateTimeService.Now.Date.Ticks);
			settingsStorage.SetBool(SaleLastStateKey, true);
		}

		public bool NeedShowPremiumPitch()
		{
			// For example, a pitch shown today stores today's midnight ticks, which are not less
			// than today's midnight, so it returns false until tomorrow.
			return IsSaleEnabled() && settingsStorage.GetLong(LastDatePitchShownKey) < dateTimeService.Now.Date.Ticks;
		}

		public bool IsUpgradeFromPremium()
		{
			// True for a non-platinum licence of any other kind.
			return HasPremiumLicense() && !licenseManager.HasPlatinumLicense;
		}

		public bool HasPremiumLicense()
		{
			return licenseManager.HasLicense;
		}

		public void ActivateSaleFromPush()
		{
			// A push during an active sale does not restart or extend it; only a push after the
			// window ends, or the first push, sets a new start.
			if (!IsSaleEnabled())
			{
				settingsStorage.SetLong(SaleActivatedDateKey, dateTimeService.Now.Ticks);
			}
		}

		public bool HasRemoteSettings()
		{
			// Depends on SaleSetting having no Default, so a non-null value means the server sent
			// one.
			return saleSetting.GetValue() != null;
		}

		public RegularSaleType GetSaleType()
		{
			return HasRemoteSettings() ? RegularSaleType.Promo : RegularSaleType.Default;
		}
	}
}
