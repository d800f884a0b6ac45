/*
 * Sends web gift requests through a service client it owns and hands each reply to the callback
 * given with that request. ApplyWebGift packs the callback into an ApplyWebGiftState passed as
 * user state. The single completion handler, subscribed in the constructor, unpacks it.
 */
using System;

using Logic.Promo.States;

using Proto;

namespace Logic.Promo.Protocol
{
	public class WebGiftProtocol:IWebGiftProtocol
	{
		public WebGiftProtocol()
		{
			webGiftServiceClient = new WebGiftServiceClient();

			SbuscribeServiceClients();
		}

		void SbuscribeServiceClients()
		{
			webGiftServiceClient.ApplyWebGiftCompleted += ApplyWebGiftCompleted;
		}

		public void ApplyWebGift(string email, string language, ApplyWebGiftCompletedDelegate onCompleted)
		{
			var builder = ApplyWebGiftRequest.CreateBuilder();
			builder.SetEmail(email);
			builder.SetLanguage(language);
			var state = new ApplyWebGiftState{ Callback = onCompleted };
			webGiftServiceClient.ApplyWebGiftAsync(builder.Build(), state);
		}

		/// <summary>
		/// Logs each reply to the console, then drops it silently if the state or the callback is
		/// missing.
		/// </summary>
		void ApplyWebGiftCompleted(object sender, ApplyWebGiftCompletedEventArgs e)
		{
			string message = string.Format("*** WebGiftProtocol :: ApplyWebGiftCompleted, HasResponse = {0}, Result = {1}", e.HasResponse, e.Result);
			Console.WriteLine(message);

			var state = e.UserState as ApplyWebGiftState;
			if(state == null)
				return;
			var callback = state.Callback;
			if(callback == null)
				return;
			callback(e);
		}

		readonly WebGiftServiceClient webGiftServiceClient;
	}
}
