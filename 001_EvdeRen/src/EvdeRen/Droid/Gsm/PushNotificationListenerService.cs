/*
 * Turns incoming GCM push messages into system notifications, but only when the user has
 * notifications enabled. The payload's message field holds a JSON array of language-tagged texts,
 * and its screen field names the destination. Pushes aimed at the premium pitch screen are dropped
 * depending on sale settings and license. One text is picked by the app's current language.
 * SendNotification then builds an intent for a URI, the premium screen or a named activity type,
 * posts the notification and logs an analytics event. A failure while parsing or sending is
 * reported with the raw message and screen.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Graphics;
using Android.Media;
using Android.OS;
using AndroidX.Core.App;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Serialization;
using EvdeRen.Premium;
using Logic.SaleSpace;

namespace EvdeRen.Droid.Gsm
{
	[Service(Exported = false, Name = "com.torrovan.evderen.material.PushNotificationListenerService")]
	[IntentFilter(new[] {"com.google.android.c2dm.intent.RECEIVE"})]
    public class PushNotificationListenerService : GcmListenerService
	{
		const string Tag = "PushNotificationListenerService";

		public override void OnMessageReceived(string from, Bundle data)
		{
		    // When notifications are disabled the push is ignored entirely: nothing is parsed,
		    // shown or logged.
		    if (IoCContainer.Container.Resolve<ISettingsService>().NotificationsEnabled)
		    {
		        var message = "";
		        var activityName = "";
		        try
		        {
		            message = data.GetString("message", "");
		            activityName = data.GetString("screen", "");

		            // The two reject checks split on HasRemoteSettings. With remote sale settings,
		            // a premium-pitch push is dropped if the sale is off. Without them, it is
		            // dropped for users with an unlimited license.
		            if (RejectPushForSaleSettings(activityName))
		                return;

		            if (RejectSalePushForPremiumUnlimitedUsers(activityName))
		                return;


		            var pushMessages =
		                IoCContainer.Container.Resolve<IJsonSerializer>()
		                    .DeserializeObject<PushMessage[]>(message);
		            ParsePushMessages(pushMessages.ToList(), activityName);
		        }
		        catch (System.Exception ex)
		        {
		            IoCContainer.Container.Resolve<ILogger>()
		                .Report(ex, $"PushNotificationListenerService :: OnMessageReceived, message={message}, activityName={activityName}");
		        }
		    }

		}

		// True only for a premium-pitch push when no remote sale settings exist and the user holds
		// an unlimited license; holders of other license types still get the pitch.
		bool RejectSalePushForPremiumUnlimitedUsers(string activityName)
		{
		    var licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
			return activityName == typeof(PremiumPitchActivity).ToString() &&
				   !IoCContainer.Container.Resolve<ISaleManager>().HasRemoteSettings() &&
		           licenseManager.HasLicense && licenseManager.LicenseType == LicenseType.Unlimited;
		}

		bool RejectPushForSaleSettings(string activityName)
		{
			return activityName == typeof (PremiumPitchActivity).ToString() &&
				   IoCContainer.Container.Resolve<ISaleManager>().HasRemoteSettings() &&
				   !IoCContainer.Container.Resolve<ISaleManager>().IsSaleEnabled();
		}

		void ParsePushMessages(List<PushMessage> pushMessages, string activityName)
		{
			// Russian and Ukrainian users get the ru text or nothing. Others get their exact
			// language, else en, else nothing. For example, language de with only ru and en
			// entries sends the en text.
			var ruIndex = pushMessages.FindIndex(msg => msg.Langauge == "ru");
			var enIndex = pushMessages.FindIndex(msg => msg.Langauge == "en");
            if (Text.Language == "ru" || "uk" == Text.Language)
            {
                if (ruIndex != -1)
                {
                    SendNotification(pushMessages[ruIndex].Message, activityName);
                }
            }
            else
            {
                var langIndex = pushMessages.FindIndex(msg => msg.Langauge == Text.Language);
                if (langIndex != -1)
                {
                    SendNotification(pushMessages[langIndex].Message, activityName);
                }
                else
                {
                    if (enIndex != -1)
                    {
                        SendNotification(pushMessages[enIndex].Message, activityName);
                    }
                }
            }
		}

		void SendNotification(string message, string activityName)
		{
            Intent intent;
            // Any screen value containing :// is opened as a URI with ACTION_VIEW, so links are
            // checked before the premium screen and type names.
            if (!string.IsNullOrEmpty(activityName) && activityName.Contains("://"))
            {
            var intentType = new Intent(Intent.ActionView, Android.Net.Uri.Parse(activityName));
            intent = intentType;
            }
            else
            {
            if (activityName == typeof(PremiumPitchActivity).ToString())
            {
            intent = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>().Create(this, PremiumFromScreenEnum.GeneralPush);
            }
            else
            {
            // Type.GetType yields null for a name it cannot resolve, so an unknown screen opens
            // the launcher activity.
            var type = System.Type.GetType(activityName);
            type = type ?? typeof(LauncherActivity);
            intent = new Intent(this, type);
            }
            }

			// SingleTop with ClearTop brings an existing instance of the target activity forward
			// and clears activities above it, instead of stacking a new copy.
			intent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
			// The request code is fixed, so pushes whose intents match on action, data and
			// component share one PendingIntent, and UpdateCurrent refreshes its extras.
			var pendingIntent = PendingIntent.GetActivity(this, 4350, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

			var style = new NotificationCompat.BigTextStyle();
			style.BigText(message);

			var notificationBuilder = new NotificationCompat.Builder(this)
				.SetAutoCancel(true)
				.SetContentIntent(pendingIntent)
				.SetContentTitle(Text.Current.SnippetTitle1)
				.SetContentText(message)
				.SetStyle(style)
				.SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
				.SetVibrate(new long[] {0, 500})
				.SetLights(0xFFCC00, 1000, 500)
				.SetLargeIcon(BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.ic_launcher))
				.SetChannelId(CKApp.NotificationChannelId)
				.SetSmallIcon(Resource.Drawable.ic_stat_ic_notification);

			var notificationManager = (NotificationManager) GetSystemService(NotificationService);
			// A random ID makes each push a separate notification instead of replacing the
			// previous one.
			notificationManager.Notify(new System.Random().Next(), notificationBuilder.Build());

            // Analytics errors are caught here and only printed, so they do not reach
            // OnMessageReceived's logger after the notification was already shown.
            try
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.PushReceived);
            }
            catch (System.Exception e)
            {
                System.Console.WriteLine(e);
            }
		}


	    // One language-tagged text from the push payload array. ParsePushMessages compares
	    // Langauge with codes such as ru and en.
	    public class PushMessage
	    {
	        public string Message { get; set; }
	        public string Langauge { get; set; }
	    }
	}
}
