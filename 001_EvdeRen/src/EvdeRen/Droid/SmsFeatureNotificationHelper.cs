/*
 * Schedules a one-off alarm two days ahead that fires SmsFeatureNotificationAlarmReceiver.
 */
using System;
using Android.App;
using Android.Content;
using Java.Util;

namespace EvdeRen.Droid
{
    public class SmsFeatureNotificationHelper
    {
        private const int afterTummorowRequestCode = 1101;

        public static void CreateSmsFeatureNotification()
        {
            Calendar calendar = Calendar.Instance;

            var time = DateTime.Now.AddDays(2);
            // Keeps the hour but sets minutes and seconds to zero, with the month counted from
            // zero for Java: called at 14:37 on day D, it sets 14:00:00 on day D+2.
            calendar.Set(time.Year, time.Month - 1, time.Day, time.Hour, 0, 0);

            // Because request code 1101 is fixed, a later call replaces the earlier alarm:
            // AlarmManager.Set replaces any alarm with a matching PendingIntent.
            RegisterNotificationAlarm(calendar, afterTummorowRequestCode);
        }

        private static void RegisterNotificationAlarm(Calendar time, int requestCode)
        {
            System.Console.WriteLine("MissedNotificationsHelper.RegisterNotificationAlarm----------------------");
            var intent = new Intent(Application.Context, typeof(SmsFeatureNotificationAlarmReceiver));

            var pendingIntent = PendingIntent.GetBroadcast(Application.Context, requestCode, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
            AlarmManager alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
            // Rtc does not wake the device; if it is asleep at that time, the alarm is delivered
            // when it next wakes.
            alarmManager.Set(AlarmType.Rtc, time.TimeInMillis, pendingIntent);
        }
    }
}
