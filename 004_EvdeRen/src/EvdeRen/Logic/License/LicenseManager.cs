/*
 * Keeps the app's licence in encrypted storage and answers the licence questions. The constructor
 * decrypts the stored licence with the device uid as key and advances the recorded last start
 * date. Purchases, restores and renewals only start a server verification. OnVerifyCompleted then
 * saves or clears the licence through Save, which also raises LicenseChanged. Validity requires
 * both a future expiry and a last start date not more than a day ahead of the clock.
 */
using System;
using System.Text;
using EvdeRen.Logic.Serialization;
using Proto;

namespace EvdeRen.Logic.License
{
    public class LicenseManager : ILicenseManager
    {
        private const int AboutToExpireDays = 3;

        private readonly ILicenseRepository licenseRepository;
        private readonly ICryptService cryptService;
        private readonly ISettingsService settingsService;
        private readonly IJsonSerializer jsonSerializer;
        private readonly LicenseServiceClient licenseClient;

        /// <summary>
        /// A null licence means none is held; LicenseType then reports Trial and every validity
        /// check fails.
        /// </summary>
        private StoredLicense license;

        public LicenseManager(ILicenseRepository licenseRepository, ICryptService cryptService,
            ISettingsService settingsService, IJsonSerializer jsonSerializer)
        {
            this.licenseRepository = licenseRepository;
            this.cryptService = cryptService;
            this.settingsService = settingsService;
            this.jsonSerializer = jsonSerializer;
            licenseClient = new LicenseServiceClient();
            // The handler is attached before any verification is started, so no completion is
            // missed.
            licenseClient.VerifyCompleted += OnVerifyCompleted;

            license = Load();
            // The recorded start date only moves forward, so turning the device clock back does
            // not lower it.
            if (licenseRepository.GetLastStartDate() < DateTime.UtcNow)
            {
                licenseRepository.SaveLastStartDate(DateTime.UtcNow);
            }
        }

        public event Action LicenseChanged = delegate { };

        public LicenseType LicenseType
        {
            get { return license?.Type ?? LicenseType.Trial; }
        }

        public bool Restored
        {
            get { return license != null && license.Restored; }
        }

        public bool AutoRenewable
        {
            get { return license != null && license.AutoRenewable; }
        }

        public string RestoredTransactionReceipt
        {
            get { return license?.Receipt ?? string.Empty; }
        }

        public bool HasLicense
        {
            get { return IsValid(ExpireDate); }
        }

        public bool HasPlatinumLicense
        {
            get { return IsValid(PlatinumExpirationDate); }
        }

        public bool IsAboutToExpire
        {
            // An Unlimited licence is never about to expire. For any other type, 3 or fewer whole
            // days left counts.
            get { return HasLicense && LicenseType != LicenseType.Unlimited && DaysToExpire <= AboutToExpireDays; }
        }

        public int DaysToExpire
        {
            // TimeSpan.Days truncates, so 3 days and 20 hours give 3.
            get { return HasLicense ? Math.Max(0, (ExpireDate - DateTime.UtcNow).Days) : 0; }
        }

        public DateTime ExpireDate
        {
            // Expiry is stored as UTC ticks. A missing licence gives DateTime.MinValue, which
            // IsValid rejects.
            get { return license == null ? DateTime.MinValue : new DateTime(license.ExpireDate, DateTimeKind.Utc); }
        }

        public DateTime PlatinumExpirationDate
        {
            get { return license == null ? DateTime.MinValue : new DateTime(license.PlatinumExpireDate, DateTimeKind.Utc); }
        }

        public void KillRestoredLicense()
        {
            // Only a restored licence is cleared. Every licence saved by OnVerifyCompleted is
            // marked Restored.
            if (license != null && license.Restored)
            {
                Save(null);
            }
        }

        public void VerifyAsync(Action<VerifyCompletedEventArgs> onCompleted = null)
        {
            // A null session key or email is sent as an empty string.
            var request = VerifyRequest.CreateBuilder()
                .SetSessionKey(settingsService.SessionKeyForSync ?? string.Empty)
                .SetDeviceUId(settingsService.DeviceUid)
                .SetEmail(settingsService.EmailForSync ?? string.Empty)
                .SetVersion(settingsService.CurrentLogicVersion)
                .Build();
            // onCompleted travels as the call's user state and is handed back in
            // OnVerifyCompleted.
            licenseClient.VerifyAsync(request, onCompleted);
        }

        // A bought product is only a claim: the licence comes from the server's verification.
        public void CreateLicense(string productId)
        {
            VerifyAsync();
        }

        public void CreateRestoredLicense(DateTime expiresDate, LicenseType type, string restoredTransactionReceipt = "", bool renewable = false, bool restored = false)
        {
            VerifyAsync();
        }

        public void ProlongateRestoredLicense(int months)
        {
            VerifyAsync();
        }

        public string GetPremiumProfileAttribute()
        {
            if (HasPlatinumLicense)
            {
                return "Platinum";
            }

            return HasLicense ? "Premium " + LicenseType : "Free";
        }

        private void OnVerifyCompleted(object sender, VerifyCompletedEventArgs e)
        {
            // A cancelled or failed call, or one without a response, leaves the stored licence
            // unchanged, though the callback still runs.
            if (!e.Cancelled && e.Error == null && e.HasResponse)
            {
                // Only OK with an expiry still in the future is stored. PlatinumExpireDate is left
                // at 0 ticks, so HasPlatinumLicense is false after a verification.
                if (e.Result == Result.OK && e.Response.ExpirationDate > DateTime.UtcNow.Ticks)
                {
                    Save(new StoredLicense
                    {
                        Type = (LicenseType)e.Response.LicenseType,
                        ExpireDate = e.Response.ExpirationDate,
                        AutoRenewable = false,
                        Restored = true,
                    });
                }
                else if (license != null)
                {
                    // Any other server answer removes an existing licence.
                    Save(null);
                }
            }

            (e.UserState as Action<VerifyCompletedEventArgs>)?.Invoke(e);
        }

        private bool IsValid(DateTime expireDate)
        {
            var now = DateTime.UtcNow;
            // If the last recorded start is more than a day after now, for example two days ahead
            // because the clock was set back, no licence is valid.
            return license != null && expireDate > now && licenseRepository.GetLastStartDate() <= now.AddDays(1);
        }

        private string CryptKey
        {
            // The device uid is the key, so a stored licence decrypts only with the same device
            // uid.
            get { return settingsService.DeviceUid; }
        }

        private StoredLicense Load()
        {
            var data = licenseRepository.GetLicense();
            byte[] decrypted;
            // Missing data, or data that fails the MAC check or decryption, loads as no licence.
            if (data == null || !cryptService.TryDecrypt(data, CryptKey, out decrypted))
            {
                return null;
            }

            try
            {
                // Text that is not a valid licence also loads as no licence.
                return jsonSerializer.DeserializeObject<StoredLicense>(Encoding.UTF8.GetString(decrypted));
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void Save(StoredLicense newLicense)
        {
            license = newLicense;
            // Clearing stores null instead of an encrypted value.
            licenseRepository.SaveLicense(newLicense == null
                ? null
                : cryptService.Encrypt(Encoding.UTF8.GetBytes(jsonSerializer.SerializeObject(newLicense)), CryptKey));
            // Raised after every save, including clears.
            LicenseChanged();
        }

        private class StoredLicense
        {
            public LicenseType Type { get; set; }

            public long ExpireDate { get; set; }

            public long PlatinumExpireDate { get; set; }

            public bool Restored { get; set; }

            public bool AutoRenewable { get; set; }

            public string Receipt { get; set; }
        }
    }
}
