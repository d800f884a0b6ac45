/*
 * Pulls remote configuration changes since the last stored timestamp. Each returned setting is
 * handed to the first registered IRemoteSetting that claims its name. The timestamp is advanced
 * only after a successful response, so a failed request is retried from the same point next time.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic;
using Logic.RemoteConfig.Protocol;
using Logic.RemoteConfig.Settings;
using Proto;

namespace Logic.RemoteConfig
{
    public class RemoteConfigService : IRemoteConfigService
    {
        private const string LastUpdateTimestampKey = "RemoteConfigLastUpdateTimestamp";

        private readonly IRemoteConfigProtocol protocol;
        private readonly IEnumerable<IRemoteSetting> remoteSettings;
        private readonly ISettingsStorage settingsStorage;

        public RemoteConfigService(IRemoteConfigProtocol protocol, IEnumerable<IRemoteSetting> remoteSettings, ISettingsStorage settingsStorage)
        {
            this.protocol = protocol;
            this.remoteSettings = remoteSettings;
            this.settingsStorage = settingsStorage;
        }

        public void GetUpdates()
        {
            protocol.GetUpdates(settingsStorage.GetLong(LastUpdateTimestampKey), OnUpdates);
        }

        private void OnUpdates(GetRemoteConfigUpdatesCompletedEventArgs e)
        {
            // A cancelled, failed, empty or non-OK response changes nothing, including the stored
            // timestamp.
            if (e.Cancelled || e.Error != null || !e.HasResponse || e.Response.Result != Result.OK)
            {
                return;
            }

            foreach (var setting in e.Response.SettingsList)
            {
                // Settings with no matching handler are silently ignored. If several handlers
                // claim the same name, only the first gets the value.
                var target = remoteSettings.FirstOrDefault(s => s.IsForSetting(setting.Name));
                target?.Save(setting.Value);
            }

            // Saved after all settings, so the next GetUpdates asks only for changes after this
            // response.
            settingsStorage.SetLong(LastUpdateTimestampKey, e.Response.Timestamp);
        }
    }
}
