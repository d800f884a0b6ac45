/*
 * Takes the SMS-feature alarm broadcast and hands it, with all its extras, to
 * SmsFeatureNotificationAlarmService, which does the work outside the receiver.
 */
using System;
using Android.Content;
using EvdeRen.Data.Common;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
    [BroadcastReceiver(Name = "com.torrovan.evderen.material.SmsFeatureNotificationAlarmReceiver", Exported = false)]
    public class SmsFeatureNotificationAlarmReceiver : BroadcastReceiver
    {
        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                var service = new Intent(context, typeof(SmsFeatureNotificationAlarmService));
                service.PutExtras(intent);
                // If the platform refuses to start the service, the exception goes to the logger
                // and no notification follows.
                context.StartService(service);
            }
            catch (Exception ex)
            {
                IoCContainer.Container.Resolve<ILogger>().Report(ex, "SmsFeatureNotificationAlarmReceiver :: OnReceive");
            }
        }
    }
}
