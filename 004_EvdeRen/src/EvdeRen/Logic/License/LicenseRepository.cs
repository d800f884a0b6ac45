/*
 * Persists the licence blob and the last start date through settings storage. The bytes are kept
 * as one Base64 string and the date as its Ticks, under two separate keys. Missing values read
 * back as null and DateTime.MinValue.
 */
using System;

namespace EvdeRen.Logic.License
{
    public class LicenseRepository : ILicenseRepository
    {
        private const string LicenseKey = "LicenseData";
        private const string LastStartDateKey = "LicenseLastStartDate";

        private readonly ISettingsStorage settingsStorage;

        public LicenseRepository(ISettingsStorage settingsStorage)
        {
            this.settingsStorage = settingsStorage;
        }

        public byte[] GetLicense()
        {
            var data = settingsStorage.GetString(LicenseKey);
            // A missing or empty string reads as no licence (null), never as an empty array; a
            // stored string that is not valid Base64 makes Convert throw FormatException.
            return string.IsNullOrEmpty(data) ? null : Convert.FromBase64String(data);
        }

        public void SaveLicense(byte[] bytes)
        {
            settingsStorage.SetString(LicenseKey, bytes == null ? null : Convert.ToBase64String(bytes));
        }

        public void SaveLastStartDate(DateTime startDate)
        {
            settingsStorage.SetLong(LastStartDateKey, startDate.Ticks);
        }

        public DateTime GetLastStartDate()
        {
            var ticks = settingsStorage.GetLong(LastStartDateKey);
            // Zero or negative ticks mean no start has been saved and return DateTime.MinValue.
            return ticks <= 0 ? DateTime.MinValue : new DateTime(ticks);
        }
    }
}
