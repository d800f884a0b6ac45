/*
 * Listens for incoming SMS broadcasts, rebuilds the message text and sender from the PDUs, and
 * shows a notification for messages the SMS parser recognizes. OnReceive filters on the
 * SMS-received action, drops messages CKApp reports as repeated and asks ISmsParser for meta-info.
 * For recognized messages other than the CheckOfF type, it posts a notification and then saves the
 * holder through CKApp. Any exception on that path ends the broadcast with only an empty console
 * line.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Telephony;
using Android.Util;
using AndroidX.Core.App;

using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Sms;

namespace EvdeRen.Droid
{
    [BroadcastReceiver(Enabled = true, Label = "SmsReceiver", Name = "com.torrovan.evderen.material.SmsReceiver", Exported = true)]
    [IntentFilter(new[] { IntentAction })]
    public class SmsReceiver : BroadcastReceiver
    {
        private const string Tag = "EvdeRen_SmsReceiver";
        private const string IntentAction = "android.provider.Telephony.SMS_RECEIVED";

        public override void OnReceive(Context context, Intent intent)
        {
            try
            {
                Log.Info(Tag, "Intent received: " + intent.Action);

                // Broadcasts with any other action are ignored.
                if (intent.Action != IntentAction)
                {
                    return;
                }

                SmsMessageHolder smsMessageHolder = GetSmsMessageFromBundle(intent.Extras);

                //a repeated sms would show its notification again
                if (CKApp.CheckIfSmsRepeated(smsMessageHolder))
                {
                    return;
                }

                var smsMetaInfo = IoCContainer.Container.Resolve<ISmsParser>().ParseSmsMessage(smsMessageHolder);
                // Only recognized messages lead to a notification and get saved; unrecognized ones
                // are dropped here.
                if (smsMetaInfo.Status == Evderen.Services.CommonLogic.Sms.Parser.SmsParsingStatus.Recognized)
                {
                    //hack to ignore always one failed sms notification
                    if (smsMetaInfo.Type == Evderen.Services.CommonLogic.Sms.Parser.SmsType.CheckOfF)
                    {
                        return;
                    }

                    Log.Info(Tag, "SmsRecognized");
                    CreateNotification(smsMetaInfo, context);
                    // Saved only after CreateNotification returns, so if building the notification
                    // throws, the message is not saved.
                    CKApp.SaveMessageHolder(smsMessageHolder);
                }
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine();
            }
        }

        // Builds and posts the notification for a recognized SMS. The category name is looked up
        // by CategoryUid, and SmsContentTextNotification is formatted with the category name as
        // {0}, the amount as {1} and the currency as {2}. A tap opens the launcher through request
        // code 4350, the same code SmsFeatureNotificationAlarmService uses. Each post gets a
        // random id, so separate messages stack, and an analytics event is logged after posting.
        private void CreateNotification(SmsMetaInfo smsMetaInfo, Context context)
        {
            Log.Info(Tag, string.Format("CreateNotification; Context = {0}", context.PackageName));
            string categoryName = IoCContainer.Container.Resolve<ICategoryUiController>().Get(smsMetaInfo.CategoryUid).Name;

            Intent resultIntent = new Intent(context, typeof(LauncherActivity));
            resultIntent.AddFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            PendingIntent resultPendingIntent = PendingIntent.GetActivity(context, 4350, resultIntent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

            // argText fills the expanded big-text view; the same formatted string is used again as
            // the collapsed content text.
            var argText = string.Format(Text.Current.SmsContentTextNotification, categoryName, smsMetaInfo.Amount, smsMetaInfo.Currency);
            NotificationCompat.BigTextStyle style = new NotificationCompat.BigTextStyle();
            style.BigText(argText);

            NotificationCompat.Builder builder = new NotificationCompat.Builder(context)
                .SetAutoCancel(true)
                .SetContentIntent(resultPendingIntent)
                .SetContentTitle(Text.Current.SmsContentTitle)
                .SetContentText(string.Format(Text.Current.SmsContentTextNotification, categoryName, smsMetaInfo.Amount, smsMetaInfo.Currency))
                .SetStyle(style)
                .SetLargeIcon(BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Mipmap.ic_notification_large))
                .SetChannelId(CKApp.NotificationChannelId)
                .SetSmallIcon(Resource.Mipmap.logo_notification);

            NotificationManager notificationManager = (NotificationManager)context.GetSystemService(Context.NotificationService);
            notificationManager.Notify(new Random().Next(), builder.Build());
            Log.Info(Tag, " Notification completed");
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.SMS_Notification_Shown);
        }

        // Rebuilds one message from the "pdus" extra, an array with one byte array per part of a
        // multipart SMS. Bodies are joined in PDU order and the sender comes from the first part,
        // so parts "Hello " and "world" give "Hello world". A null bundle gives an empty holder,
        // and an empty PDU array on Lollipop and later gives null. Any exception is logged and the
        // partly filled holder is returned.
        private SmsMessageHolder GetSmsMessageFromBundle(Bundle bundle)
        {
            Log.Info(Tag, "GetSmsFromMessageFromBundle");
            var result = new SmsMessageHolder();
            if (bundle == null)
            {
                return result;
            }

            try
            {
                // Lollipop and later read each array element through JNI indexing. Older versions
                // convert the whole array first, then copy each PDU into a managed buffer.
                if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
                {
                    var pdusObj = bundle.Get("pdus");
                    int sLen = JNIEnv.GetArrayLength(pdusObj.Handle);
                    if (sLen < 1)
                    {
                        return null;
                    }

                    SmsMessage[] msgs = new SmsMessage[sLen];
                    for (int i = 0; i < sLen; i++)
                    {
                        byte[] pdu = JNIEnv.GetArrayItem<byte[]>(pdusObj.Handle, i);
                        msgs[i] = SmsMessage.CreateFromPdu(pdu);
                        result.Body += msgs[i].MessageBody;
                    }

                    result.PhoneNumber = msgs[0].OriginatingAddress;
                }
                else
                {
                    var pdus = bundle.Get("pdus");
                    var smsExtra = JNIEnv.GetArray<Java.Lang.Object>(pdus.Handle);
                    SmsMessage[] messages = new SmsMessage[smsExtra.Length];
                    for (int i = 0; i < messages.Length; i++)
                    {
                        byte[] pdu = new byte[JNIEnv.GetArrayLength(smsExtra[i].Handle)];
                        JNIEnv.CopyArray(smsExtra[i].Handle, pdu);
                        messages[i] = SmsMessage.CreateFromPdu(pdu);
                        result.Body += messages[i].MessageBody;
                    }

                    result.PhoneNumber = messages[0].OriginatingAddress;
                }
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, ex.Message);
                IoCContainer.Container.Resolve<ILogger>().Report(ex, string.Format("{0}::GetSmsMessageFromBundle exception", Tag));
            }

            return result;
        }
    }
}
