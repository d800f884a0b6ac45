/*
 * Android application object. On start it stores itself in the static App, builds the service
 * container from RegisterServices, loads texts in the language kept in settings and, on Android
 * 8.0 or later, creates the notification channel. It also keeps a small shared list of recent SMS
 * so that a message seen twice can be recognised.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.OS;
using EvdeRen.Logic;
using EvdeRen.Logic.Sms;
using Microsoft.Extensions.DependencyInjection;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid
{
    [Application]
    public partial class CKApp : Application
    {
        private const int RememberedSmsCount = 20;
        private static readonly List<SmsMessageHolder> ReceivedSms = new List<SmsMessageHolder>();

        public const string NotificationChannelId = "evderen_notifications";

        public static CKApp App { get; private set; }

        public bool FullyInitialized { get; set; }

        public ApplicationResume ApplicationResume { get; } = new ApplicationResume();

        public override void OnCreate()
        {
            base.OnCreate();
            App = this;

            var services = new ServiceCollection();
            RegisterServices(services);
            // The container must be set first, because the next line resolves the settings service
            // through it.
            IoCContainer.Container = new ServiceProviderContainerAdapter(services.BuildServiceProvider());

            Text.Init(IoCContainer.Container.Resolve<ISettingsService>().ApplicationLanguage, string.Empty);
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
                ((NotificationManager)GetSystemService(NotificationService)).CreateNotificationChannel(
                    new NotificationChannel(NotificationChannelId, "EvdeRen", NotificationImportance.Default));
        }

        public static bool CheckIfSmsRepeated(SmsMessageHolder sms)
        {
            lock (ReceivedSms)
            {
                // A message counts as repeated only when both its sender number and its body equal
                // those of a remembered one.
                return ReceivedSms.Any(s => s.PhoneNumber == sms.PhoneNumber && s.Body == sms.Body);
            }
        }

        public static void SaveMessageHolder(SmsMessageHolder sms)
        {
            lock (ReceivedSms)
            {
                ReceivedSms.Add(sms);
                // The oldest entry is dropped first: saving the 21st message removes index 0, so
                // the last 20 stay.
                if (ReceivedSms.Count > RememberedSmsCount)
                {
                    ReceivedSms.RemoveAt(0);
                }
            }
        }
    }
}
