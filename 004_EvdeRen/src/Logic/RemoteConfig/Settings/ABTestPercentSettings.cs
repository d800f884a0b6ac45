/*
 * Holds two A/B-test remote settings, each an Enabled flag plus a Percent stored as server-sent
 * JSON.
 */
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;

namespace Logic.RemoteConfig.Settings
{
	public class AutoRenewableABTestPercent
	{
		public bool Enabled { get; set; }

		public int Percent { get; set; }
	}

	public class LastSnippetTrialABTestPercent
	{
		public bool Enabled { get; set; }

		public int Percent { get; set; }
	}

	/// <summary>
	/// When nothing is stored, GetValue yields a new instance with Enabled false and Percent 0
	/// instead of null.
	/// </summary>
	public class AutoRenewableABTestPercentSetting : JsonRemoteSetting<AutoRenewableABTestPercent>
	{
		public AutoRenewableABTestPercentSetting(IJsonSerializer jsonSerializer, ISettingsStorage settingsStorage)
			: base("AutoRenewableABTestPercent", jsonSerializer, settingsStorage)
		{
		}

		protected override AutoRenewableABTestPercent Default => new AutoRenewableABTestPercent();
	}

	/// <summary>
	/// The name "LastSnippetTrialABTestPercent" is both the server's setting name and the prefix of
	/// its storage key.
	/// </summary>
	public class LastSnippetTrialABTestPercentSetting : JsonRemoteSetting<LastSnippetTrialABTestPercent>
	{
		public LastSnippetTrialABTestPercentSetting(IJsonSerializer jsonSerializer, ISettingsStorage settingsStorage)
			: base("LastSnippetTrialABTestPercent", jsonSerializer, settingsStorage)
		{
		}

		protected override LastSnippetTrialABTestPercent Default => new LastSnippetTrialABTestPercent();
	}
}
