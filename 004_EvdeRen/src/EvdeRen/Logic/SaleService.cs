/*
 * Decides when an unlicensed user sees a sale offer, based on the first app start date and the
 * sale-shown date stored in ISettingsService. DateForSale is the start day plus four days.
 * NeedShowSale and ShowSaleNotification both return false whenever a license or Pro activation
 * exists.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Logic.License;

namespace EvdeRen.Logic
{
    public class SaleService : ISaleService
    {
        private readonly ISettingsService settingsService;
        private readonly ILicenseManager licenseManager;

        private const int daysPassedTillSale = 4;

        public SaleService(ISettingsService settingsService, ILicenseManager licenseManager)
        {
            this.settingsService = settingsService;
            this.licenseManager = licenseManager;
        }

        public bool NeedShowSale
        {
            get
            {
                if (licenseManager.HasLicense || settingsService.ProActivated)
                {
                    return false;
                }

                // Once a sale-shown date is recorded, the sale shows only during the 24 hours
                // after it, and never while that date lies in the future.
                if (settingsService.SaleShownDate != DateTime.MinValue)
                {
                    if (settingsService.SaleShownDate <= DateTime.Now)
                    {
                        return settingsService.SaleShownDate.AddDays(1) > DateTime.Now;
                    }

                    return false;
                }
                else
                {
                    // Example: DateForSale is day D at midnight. At D+2 12:00, totalDaysPassed is
                    // 2.5, so the result is true; at D+3 06:00 it is 3.25, so the result is false.
                    var totalDaysPassed = DateTime.Now.Subtract(DateForSale).TotalDays;

                    return DateTime.Now.Date >= DateForSale && totalDaysPassed <= 3.0d;
                }
            }
        }

        public bool ShowSaleNotification //#22 #1799. Добавил условие "Не показывал уведомление"
        {
            get
            {
                return
                    !licenseManager.HasLicense &&
                    !settingsService.ProActivated &&
                    settingsService.SaleShownDate == DateTime.MinValue &&
                    !settingsService.IsSaleShown;
            }
        }

        public DateTime DateForSale
        {
            get
            {
                return settingsService
                    .FirstTimeAppStartDateTime
                    .AddDays(daysPassedTillSale)
                    .Date;
            }
        }
    }
}
