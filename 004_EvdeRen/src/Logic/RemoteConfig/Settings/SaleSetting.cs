/*
 * Remote Sale setting stored under "SaleSettingStorageKey". It has no Default, so GetValue returns
 * null until the server has sent a value, and SaleManager relies on that to tell promo sales from
 * default ones.
 */
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;
using Evderen.Services.CommonLogic.RemoteConfig;

namespace Logic.RemoteConfig.Settings
{
	public class SaleSetting : JsonRemoteSetting<Sale>
	{
		public SaleSetting(IJsonSerializer jsonSerializer, ISettingsStorage settingsStorage)
			: base("SaleSetting", jsonSerializer, settingsStorage)
		{
		}
	}
}
