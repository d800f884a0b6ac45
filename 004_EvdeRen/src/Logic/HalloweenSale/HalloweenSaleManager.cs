/*
 * Keeps the sale pitch and sale-interface flags in settings storage and decides when to show them.
 * InterfaceAvailable combines a stored flag with a fixed cutoff date. NeedToShowPitch allows one
 * pitch per calendar day for licenses other than Unlimited, and only while IsSaleEnabled holds.
 * SetPitchShown records both the day and a marker that HasBeenDeactivated later consumes.
 * InterfaceHasBeenEnabled and HasBeenDeactivated write to storage when read, so each change is
 * reported once.
 */
using System;

using EvdeRen.Logic;
using EvdeRen.Logic.License;

using Services.CommonLogic.Common;

using Logic.RemoteConfig.Settings;

namespace Logic.HalloweenSale
{
	public class HalloweenSaleManager:IHalloweenSaleManager
	{
		public HalloweenSaleManager(IRemoteSetting<Evderen.Services.CommonLogic.RemoteConfig.Sale> saleSetting, IDateTimeService dateTimeService,
			ISettingsStorage settingsStorage, ILicenseManager licenseManager)
		{
			this.licenseManager = licenseManager;
			this.settingsStorage = settingsStorage;
			this.dateTimeService = dateTimeService;
			this.saleSetting = saleSetting;
		}

		const string InterfaceAvailableKey = "InterfaceAvailableKey";
		const string LastDatePitchShownKey = "LastDatePitchShownKey";
		const string LastInterfaceAvailableValueKey = "LastInterfaceAvailableValueKey";
		const string NeedShowRebootPopupKey = "NeedShowRebootPopupKey";
		const string HelloweenSaleLastStateKey = "HelloweenSaleLastStateKey";

		public bool InterfaceAvailable
		{
			get
			{
				var available = settingsStorage.GetBool(InterfaceAvailableKey);
				if(!available)
					return false;

				return dateTimeService.Now.Date <= new DateTime(2016, 11, 30).Date;
			}
			set
			{
				settingsStorage.SetBool(InterfaceAvailableKey, value);
			}
		}

		public bool NeedToShowPitch()
		{
			if(licenseManager.LicenseType != LicenseType.Unlimited && IsSaleEnabled())
			{
				var date = dateTimeService.Now.Date;
				// If the pitch was never shown, the last date is MinValue and the gap is always
				// positive. Otherwise today must be at least one calendar day later than the
				// stored date.
				return (date - lastDatePitchShown.Date).TotalDays > 0;
			}
			return false;
		}

		/// <summary>
		/// Stored as the date's ticks, with 0 meaning never shown; the time of day is dropped on
		/// write.
		/// </summary>
		DateTime lastDatePitchShown
		{
			get
			{
				long ticks = settingsStorage.GetLong(LastDatePitchShownKey);
				if(ticks != 0)
					return new DateTime(ticks);
				return DateTime.MinValue;
			}

			set
			{
				settingsStorage.SetLong(LastDatePitchShownKey, value.Date.Ticks);
			}
		}

		/// <summary>
		/// Reading this stores the current availability, so it returns true only on the first read
		/// after the value changes, in either direction.
		/// </summary>
		public bool InterfaceHasBeenEnabled
		{
			get
			{
				var lastState = settingsStorage.GetBool(LastInterfaceAvailableValueKey);
				var currentState = InterfaceAvailable;
				if(lastState != currentState)
				{
					settingsStorage.SetBool(LastInterfaceAvailableValueKey, currentState);
					return true;
				}

				return false;
			}
		}

		public bool HasBeenDeactivated
		{
			get
			{
				// True once after SetPitchShown if the sale is no longer enabled. The marker is
				// then cleared, so later reads give false.
				var ans = !IsSaleEnabled() && settingsStorage.GetBool(HelloweenSaleLastStateKey);
				if(ans)
				{
					settingsStorage.SetBool(HelloweenSaleLastStateKey, false);
				}
				return ans;
			}
		}

		public bool IsSaleEnabled()
		{
			return false;
		}

		public long GetEndSaleTicks()
		{
			return 0;
		}

		public void SetPitchShown()
		{
			lastDatePitchShown = dateTimeService.Now;
			settingsStorage.SetBool(HelloweenSaleLastStateKey, true);
		}

		readonly IRemoteSetting<Evderen.Services.CommonLogic.RemoteConfig.Sale> saleSetting;
		readonly IDateTimeService dateTimeService;
		readonly EvdeRen.Logic.ISettingsStorage settingsStorage;
		readonly ILicenseManager licenseManager;
	}
}
