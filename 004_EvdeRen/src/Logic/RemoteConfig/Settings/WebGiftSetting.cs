/*
 * Stores the WebGift remote setting as raw JSON in settings storage and deserializes it again on
 * every GetValue call.
 */
using System;

using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;

using Evderen.Services.CommonLogic.RemoteConfig;

namespace Logic.RemoteConfig.Settings
{
	public class WebGiftSetting:IRemoteSetting<WebGift>, IRemoteSetting
	{
		public WebGiftSetting(IJsonSerializer jsonSerializer, ISettingsStorage settingsStorage)
		{
			this.jsonSerializer = jsonSerializer;
			this.settingsStorage = settingsStorage;
		}

		public WebGift GetValue()
		{
			var jsonData = settingsStorage.GetString(SaleSettingStorageKey);
			if(string.IsNullOrEmpty(jsonData))
			{
				// When nothing has been saved yet, this reads as a disabled gift rather than null.
				return new WebGift{ Enabled = false };
			}
			return jsonSerializer.DeserializeObject<WebGift>(jsonData);
		}

		const string Name = "WebGiftSetting";
		const string SaleSettingStorageKey = "WebGiftSettingStorageKey";

		readonly ISettingsStorage settingsStorage;
		readonly IJsonSerializer jsonSerializer;

		public bool IsForSetting(string name)
		{
			// Exact, case-sensitive ordinal match on the setting name.
			return Name.Equals(name);
		}

		public void Save(string jsonValue)
		{
			// The JSON is stored exactly as given and is only parsed later, by GetValue.
			settingsStorage.SetString(SaleSettingStorageKey, jsonValue);
		}

		object IRemoteSetting.GetValue()
		{
			return GetValue();
		}
	}
}
