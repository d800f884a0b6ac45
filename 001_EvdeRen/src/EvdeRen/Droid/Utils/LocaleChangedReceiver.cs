/*
 * Reacts to a change of the system locale. It reloads the app texts using the language stored in
 * settings, then broadcasts a widget update so the widget's labels are redrawn with those texts.
 */
using System;
using Android.App;
using Android.Content;
using Android.Text;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;

namespace EvdeRen.Droid.Utils
{
	[BroadcastReceiver(Enabled = true, Name="com.torrovan.evderen.material.LocaleChangedReceiver", Label = "LocaleChangedReceiver", Exported = false)]
	[IntentFilter(new [] { "android.intent.action.LOCALE_CHANGED" })]
	public class LocaleChangedReceiver : BroadcastReceiver
	{
		private const string Tag = "LocaleChangedReceiver";
		private const string IntentAction = "android.intent.action.LOCALE_CHANGED";

		public override void OnReceive(Context context, Intent intent)
		{
			// The receiver is also public on this class, so any other action is ignored.
			if (intent.Action != IntentAction)
			{
				return;
			}
			var settingsService = IoCContainer.Container.Resolve<ISettingsService>();
			var appLanguage = settingsService.ApplicationLanguage;
			Text.Init( appLanguage, "" );

			var appUtils = IoCContainer.Container.Resolve<IAndroidUtils>();
			appUtils.SendBroadcastToUpdateWidget(context);
		}
	}
}
