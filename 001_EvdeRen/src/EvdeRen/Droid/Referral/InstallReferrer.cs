/*
 * Persists the install referrer string in settings storage under a single fixed key and reads it
 * back from the same key.
 */
using EvdeRen.Logic;

namespace EvdeRen.Droid.Referral
{
    public class InstallReferrer : IInstallReferrer
    {
        /// <summary>
        /// Both methods use this key, so it must stay unchanged for a saved value to be found
        /// again.
        /// </summary>
        private const string InstallReferrerKey = "InstallReferrerSettingsStorageKey";

        private readonly ISettingsStorage settingsStorage;

        public InstallReferrer(ISettingsStorage settingsStorage)
        {
            this.settingsStorage = settingsStorage;
        }

        public void SaveInstalledReferrerString(string referralString)
        {
            settingsStorage.SetString(InstallReferrerKey, referralString);
        }

        public string GetInstalledReferrerString()
        {
            return settingsStorage.GetString(InstallReferrerKey);
        }
    }
}
