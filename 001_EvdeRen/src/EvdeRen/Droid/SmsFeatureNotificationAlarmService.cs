/*
 * Shows the SMS feature welcome notification on a separate thread, then stops itself;
 * SmsFeatureNotificationAlarmReceiver starts it. When notifications are disabled in settings, it
 * stops without showing anything.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using AndroidX.Core.App;
using EvdeRen.Data;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    [Service(Name = "com.torrovan.evderen.material.SmsFeatureNotificationAlarmService", Exported = false)]
    public class SmsFeatureNotificationAlarmService : Service
    {
        private Random _random = new Random();

        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            System.Console.WriteLine("SmsFeatureNotificationAlarmService.OnStartCommand");
            var result = base.OnStartCommand(intent, flags, startId);
            // Work runs on a new thread, so OnStartCommand returns at once with the base class's
            // result.
            new Thread(Work).Start(intent);
            return result;
        }

        private void Work(object param)
        {
            if (IoCContainer.Container.Resolve<ISettingsService>().NotificationsEnabled)
            {
                // Sets DontShowSmsWelcomeScreen back to false before showing the notification.
                // StopSelf below runs in both branches.
                IoCContainer.Container.Resolve<ISettingsService>().DontShowSmsWelcomeScreen = false;
                ShowNotificationNow(Text.Current.SmsWelcomeText);
            }

            StopSelf();
        }

        public override IBinder OnBind(Intent intent)
        {
            return null;
        }

        private void ShowNotificationNow(string text)
        {
            // Request code 4350 with a plain launcher intent matches the tap intent SmsReceiver
            // builds, so with UpdateCurrent both resolve to the same PendingIntent.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, 4350,
                new Intent(Application.Context, typeof(LauncherActivity)), PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            var notification = new NotificationCompat.Builder(Application.Context)
                .SetSmallIcon(Resource.Mipmap.Logo)
                .SetWhen(0)
                .SetAutoCancel(true)
                .SetContentTitle("EvdeRen")
                .SetContentText(text)
                .SetContentIntent(pendingIntent)
                .SetChannelId(CKApp.NotificationChannelId)
                .Build();

            NotificationManager notificationManager = (NotificationManager)Application.Context.GetSystemService(Context.NotificationService);
            // A random id keeps each welcome notification from replacing an earlier one, unless
            // two draws happen to collide.
            var requestCode = _random.Next();
            notificationManager.Notify(requestCode, notification);
        }
    }
}
