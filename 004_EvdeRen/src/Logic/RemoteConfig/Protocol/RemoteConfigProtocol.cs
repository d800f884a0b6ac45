/*
 * Asks for remote config changes since a timestamp and hands each reply to the callback given with
 * that request. The callback travels through the client's user state inside a
 * GetRemoteConfigState.
 */
using System;
using System.Collections.Generic;

using Logic.RemoteConfig.Settings;
using Logic.RemoteConfig.States;

using Proto;

namespace Logic.RemoteConfig.Protocol
{
	public class RemoteConfigProtocol:IRemoteConfigProtocol
	{
		public RemoteConfigProtocol()
		{
			remoteConfigClient = new RemoteConfigServiceClient();

			SbuscribeServiceClients();
		}

		void SbuscribeServiceClients()
		{
			remoteConfigClient.GetRemoteConfigUpdatesCompleted += GetRemoteConfigUpdatesCompleted;
		}

		public void GetUpdates(long timestamp, GetRemoteConfigUpdatesCompletedDelegate onCompleted)
		{
			var builder = GetRemoteConfigRequest.CreateBuilder();
			builder.SetTimestamp(timestamp);
			var state = new GetRemoteConfigState{ Callback = onCompleted };
			// BuildPartial builds the message without the builder's check that all required fields
			// are set.
			remoteConfigClient.GetRemoteConfigUpdatesAsync(builder.BuildPartial(), state);
		}

		/// <summary>
		/// Static because everything it needs comes from the event's user state. It logs each
		/// reply, then ignores replies that lack a state or callback.
		/// </summary>
		static void GetRemoteConfigUpdatesCompleted(object sender, GetRemoteConfigUpdatesCompletedEventArgs e)
		{
			string message = string.Format("*** RemoteConfigProtocol :: GetRemoteConfigUpdatesCompleted, HasResponse = {0}, Result = {1}", e.HasResponse, e.Result);
			Console.WriteLine(message);

			var state = e.UserState as GetRemoteConfigState;
			if(state == null)
				return;
			var callback = state.Callback;
			if(callback == null)
				return;
			callback(e);
		}

		readonly RemoteConfigServiceClient remoteConfigClient;
		readonly IEnumerable<IRemoteSetting> remoteSettings;
	}
}
