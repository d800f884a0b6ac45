/*
 * Stores a remote setting's raw JSON in settings storage and deserializes it into T on every
 * GetValue call. An empty or missing value falls back to Default. The non-generic IRemoteSetting
 * view lets RemoteConfigService route values by name without knowing T.
 */
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;

namespace Logic.RemoteConfig.Settings
{
	// A remote setting kept as the JSON the server sent, under its own storage key.
	public abstract class JsonRemoteSetting<T> : IRemoteSetting<T>, IRemoteSetting
		where T : class
	{
		readonly string name;
		readonly ISettingsStorage settingsStorage;
		readonly IJsonSerializer jsonSerializer;

		protected JsonRemoteSetting(string name, IJsonSerializer jsonSerializer, ISettingsStorage settingsStorage)
		{
			this.name = name;
			this.jsonSerializer = jsonSerializer;
			this.settingsStorage = settingsStorage;
		}

		/// <summary>
		/// Null unless overridden, so subclasses without a Default, such as SaleSetting, return
		/// null when nothing is stored.
		/// </summary>
		protected virtual T Default => null;

		/// <summary>
		/// For example, the name "SaleSetting" gives the key "SaleSettingStorageKey".
		/// </summary>
		string StorageKey => name + "StorageKey";

		public T GetValue()
		{
			var jsonData = settingsStorage.GetString(StorageKey);
			return string.IsNullOrEmpty(jsonData) ? Default : jsonSerializer.DeserializeObject<T>(jsonData);
		}

		public bool IsForSetting(string settingName)
		{
			// string.Equals here is ordinal and case-sensitive, so the server name must match
			// exactly.
			return name.Equals(settingName);
		}

		public void Save(string jsonValue)
		{
			// The JSON is stored as received, and any parse problem surfaces only when GetValue
			// deserializes it.
			settingsStorage.SetString(StorageKey, jsonValue);
		}

		object IRemoteSetting.GetValue()
		{
			return GetValue();
		}
	}
}
