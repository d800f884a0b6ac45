/*
 * Receives the alarms set by AndroidNotificationService and turns each one into a visible
 * notification. OnReceive reads the text, type, transaction id and request code that
 * CommitNotification put into the intent. It marks a sale notification as shown in settings, then
 * builds a notification whose tap opens a screen chosen by type. The request code serves both as
 * the tap intent's request code and as the notification id.
 */
using System;
using Android.Content;
using Android.App;
using Android.Graphics;
using Android.Media;
using Android.Net;
using AndroidX.Core.App;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Notifications;
using EvdeRen.Droid.Premium;
using EvdeRen.Logic;
using EvdeRen.Premium;
using NotificationCompatBuilder = AndroidX.Core.App.NotificationCompat.Builder;

namespace EvdeRen.Droid
{
    [BroadcastReceiver()]
    public class NotificationAlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                System.Console.WriteLine("AlarmReceiver OnReceive");
                var message = intent.GetStringExtra("NotificationAlarmReceiverExtra_Text");
                // Missing extras fall back to 0: an intent without a type is read as the enum
                // value 0, and one without a request code posts under id 0.
                var notificationType = (NotificationTypesEnum)intent.GetIntExtra("NotificationAlarmReceiverExtra_NotificationType", 0);
                var transactionUid = intent.GetStringExtra("NotificationAlarmReceiverExtra_TransactionId");
                int requestCode = intent.GetIntExtra("NotificationAlarmReceiverExtra_RequestId", 0);

                // Recorded before the notification is built, so the sale is marked shown even if a
                // later step throws.
                SetNotificationShown(notificationType);

                NotificationCompat.BigTextStyle style = new NotificationCompat.BigTextStyle();
                style.BigText(message);

                var notificationIntent = GetOpeningActivityIntent(context, notificationType, transactionUid);
                // Together, ClearTop and SingleTop bring an existing instance of the target
                // activity to the top and clear the activities above it, instead of stacking a new
                // copy.
                notificationIntent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                // Notifications with different request codes keep separate tap PendingIntents;
                // with UpdateCurrent, a matching one takes the latest extras.
                var pendingIntent = PendingIntent.GetActivity(context, requestCode, notificationIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

                NotificationManagerCompat notificationCompatManager = NotificationManagerCompat.From(context);
                Notification notification =
                    new NotificationCompatBuilder(context)
                        .SetContentIntent(pendingIntent)
                        .SetSmallIcon(Resource.Mipmap.logo_notification)
                        .SetContentTitle("EvdeRen")
                        .SetContentText(message)
                        .SetWhen(Java.Lang.JavaSystem.CurrentTimeMillis())
                        .SetLargeIcon(BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Mipmap.ic_notification_large))
                        .SetAutoCancel(true)
                        .SetSound(RingtoneManager.GetDefaultUri(RingtoneType.Notification))
                        .SetVibrate(new long[] { 0, 500 })
                        .SetChannelId(CKApp.NotificationChannelId)
                        .SetStyle(style)
                        .Build();
                // Posting under the request code means notifications that share a fixed code
                // replace each other. Two sale alarms both use 1000, so the second replaces the
                // first; debt alarms get 5000, 5001 and so on, and stack.
                notificationCompatManager.Notify(requestCode, notification);
            }
            catch (Exception ex)
            {
                IoCContainer.Container.Resolve<ILogger>().Report(ex, "NotificationAlarmReceiver :: OnReceive");
            }
        }

        /// <summary>
        /// Picks the screen a tap opens: the premium screen for sales, the feed for repeating and
        /// future transactions, debt pay-off for the given transaction for debts, and the launcher
        /// for anything else. Every choice gets the same action, plus the type and a
        /// from-notification flag as extras.
        /// </summary>
        private Intent GetOpeningActivityIntent(Context context, NotificationTypesEnum notificationType, string transactionUid)
        {
            Intent intent;
            switch (notificationType)
            {
                case NotificationTypesEnum.Sale:
                    intent = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>().Create(context, PremiumFromScreenEnum.Budget);
                    break;
                case NotificationTypesEnum.RepeatingTransactionAlert:
                case NotificationTypesEnum.TransactionInFuture:
                    intent = FeedActivity.GetIntent(context);
                    break;
                case NotificationTypesEnum.Debt:
                    intent = PayOffDebtTransactionActivity.GetIntent(context, transactionUid);
                    break;
                default:
                    intent = new Intent(context, typeof(LauncherActivity));
                    break;
            }

            intent.SetAction("action");
            intent.PutExtra("NotificationAlarmReceiverExtra_NotificationType", (int)notificationType);
            intent.PutExtra("opening_from_notification", true);

            return intent;
        }

        /// <summary>
        /// Only sale notifications change settings; other types leave them as they are.
        /// </summary>
        private void SetNotificationShown(NotificationTypesEnum notificationType)
        {
            var settings = IoCContainer.Container.Resolve<ISettingsService>();
            switch (notificationType)
            {
                case NotificationTypesEnum.Sale:
                    settings.IsSaleShown = true;
                    break;
            }
        }
    }
}
