/*
 * Schedules the app's local notifications on Android through AlarmManager and cancels them again.
 * UpdateNotifications rebuilds NotificationsByDay on a thread-pool thread through the inherited
 * Create methods. CommitNotification then cancels every alarm it knows of, resets the request-code
 * counters and sets one broadcast alarm per future notification, each aimed at
 * NotificationAlarmReceiver. Two parallel lists hold the URI and request code of every alarm set,
 * index for index, because cancelling needs both to rebuild a matching PendingIntent. Both lists
 * are saved to settings as JSON after each commit and reloaded in the constructor, so alarms set
 * by an earlier process can still be cancelled.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Net;
using EvdeRen.Logic;
using EvdeRen.Logic.Serialization;
using Java.Util;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Data.Notifications;
using EvdeRen.Data.Helpers;
using EvdeRen.Droid.Premium;
using Evderen.Logic.Transactions.Interfaces;
using Services.CommonLogic.Common;
using System;

namespace EvdeRen.Droid
{
    public class AndroidNotificationService : NotificationService
    {
        /// <summary>
        /// Request-code bases, one range per notification type. GetPendingId hands them out, and
        /// InitPendingId puts them back to these starting values before each commit. The receiver
        /// reuses a code as the id of the notification it shows, so types on a fixed code replace
        /// each other while counted types stack.
        /// </summary>
        private int DailyBillId = 0;
        private int SaleNotificationId = 1000;
        private int RetentionNotificationId = 2000;
        private int RepeatingNotificationId = 3000;
        private int FutureTransactionId = 4000;
        private int DebtNotificationsId = 5000;
        private int DailyNotificationId = 50;
        private int OverdueNotificationId = 6000;

        private int _counter = 0;

        /// <summary>
        /// Entry i pairs with entry i of _pendingNotificationsRequestCodes, and
        /// DeleteAllNotifications walks both by the same index.
        /// </summary>
        private List<Android.Net.Uri> _pendingNotifications;
        private List<int> _pendingNotificationsRequestCodes;
        /// <summary>
        /// _updateRunning stops updates from overlapping. A call that arrives during a pass only
        /// sets _needToUpdate, and the running pass starts one more pass when it finishes.
        /// </summary>
        private bool _needToUpdate = false;
        private bool _updateRunning = false;
        private readonly IDateTimeService dateTimeService;

        public AndroidNotificationService(ISaleService saleService,
                                          ITransactionService transactionService,
                                          IDebtService debtService,
                                          ISettingsService settingsService,
                                          INotificationServiceSettings notificationServiceSettings,
                                          IAnalyticsService analyticService,
                                          ILogger logger,
                                          IDateTimeService dateTimeService)
            : base(saleService, transactionService, debtService, settingsService, notificationServiceSettings, analyticService, logger)
        {
            // Both lists start empty and are then filled from settings, so a new process can
            // cancel alarms committed before it started. A missing or unreadable saved value
            // leaves its list empty.
            this.dateTimeService = dateTimeService;
            _pendingNotifications = new List<Android.Net.Uri>();
            _pendingNotificationsRequestCodes = new List<int>();
            TryGetPendingNotifications();
            TryGetPendingNotificationsRequestCodes();
        }

        public override void RegisterForNotifications()
        {
        }

        public override void UpdateNotifications()
        {
            // Any number of calls made while a pass runs collapse into a single follow-up pass.
            if (_updateRunning)
            {
                _needToUpdate = true;
                return;
            }

            _updateRunning = true;
            _needToUpdate = false;
            int workerThreads;
            int portThreads;
            ThreadPool.GetMaxThreads(out workerThreads, out portThreads);
            ThreadPool.GetAvailableThreads(out workerThreads, out portThreads);
            // The rebuild runs off the caller's thread. An exception thrown by the RunNewInstance
            // call is written to the console and dropped.
            ThreadPool.QueueUserWorkItem(state =>
                {

                    try
                    {
                        Watcher.Instance.RunNewInstance("UpdateNotifications Watcher", () =>
                            {
                                _counter += 1;
                                System.Console.WriteLine("***********FUCK notification update called {0} time", _counter);
                                // A new dictionary is made each pass; CommitNotification schedules
                                // whatever the Create calls before it leave in NotificationsByDay.
                                NotificationsByDay = new Dictionary<DateTime, List<EvdeRen.Data.Notifications.NotificationPrototype>>();
                                // With notifications turned off, nothing is built and every known
                                // alarm is cancelled instead.
                                if (settingsService.NotificationsEnabled)
                                {
                                    CreateSaleNotifications();
                                    CreateRetentionNotifications();
                                    CreateDebtNotifications();
                                    CreateDailyBillNotifications();
                                    CreateTransactionsInFutureNotifications();
                                    CommitNotification();
                                }
                                else
                                {
                                    DeleteAllNotifications();
                                }
                                // Cleared before the follow-up check, so the recursive call below
                                // runs a real pass instead of only setting _needToUpdate again.
                                _updateRunning = false;
                                // some notifications were received while update is in progress
                                // we need to run update again
                                if (_needToUpdate)
                                {
                                    UpdateNotifications();
                                }
                            }, 20);

                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(string.Format("AndroidNotificationService::UpdateNotifications, ex = {0}", ex));
                    }
                });
        }

        /// <summary>
        /// Replaces every scheduled alarm. It cancels the alarms in the pending lists and resets
        /// the counters, then sets one alarm per notification whose fire date is not in the past,
        /// then persists the new URI and request-code lists. An exception stops scheduling and is
        /// only logged; alarms already set stay set, but the saved lists are not updated.
        /// </summary>
        public override void CommitNotification()
        {
            try
            {
                Watcher.Instance.RunNewInstance("CommitNotification Delete", () =>
                    {
                        DeleteAllNotifications();
                        InitPendingId();
                    }, 20);
                System.Console.WriteLine("MissedNotificationsHelper.RegisterNotificationAlarm----------------------");
                var urisStrings = new List<string>();

                var calendar = Calendar.Instance;

                int requestCode = 0;
                foreach (var it in NotificationsByDay)
                {
                    foreach (var notification in it.Value)
                    {
                        var time = notification.FireDate;
                        // Java Calendar months count from zero while DateTime.Month counts from
                        // one, so a DateTime month of 3 is set as 2.
                        calendar.Set(time.Year, time.Month - 1, time.Day, time.Hour, time.Minute, time.Second);
                        // Past fire dates are skipped before a request code is taken, so they use
                        // up no number in the counted ranges.
                        if (time < dateTimeService.Now)
                        {
                            continue;
                        }
                        requestCode = GetPendingId(notification.TypeInfo);
                        // The fire time in milliseconds becomes the URI path: a TimeInMillis of N
                        // gives path "timer:N". Intent data takes part in PendingIntent matching,
                        // so alarms with the same request code but different fire times stay
                        // distinct.
                        string uriString = "timer:" + calendar.TimeInMillis;
                        Android.Net.Uri uri = (new Android.Net.Uri.Builder()).Path(uriString).Build();
                        urisStrings.Add(uriString);
                        _pendingNotifications.Add(uri);
                        _pendingNotificationsRequestCodes.Add(requestCode);
                        var intent = new Intent(Application.Context, typeof(NotificationAlarmReceiver));
                        intent.PutExtra("NotificationAlarmReceiverExtra_Title", notification.AlertAction);
                        intent.PutExtra("NotificationAlarmReceiverExtra_Text", notification.AlertBody);
                        intent.PutExtra("NotificationAlarmReceiverExtra_NotificationType", (int)notification.TypeInfo);
                        // Only debt notifications carry a transaction id, taken from the Uid
                        // user-info entry or empty when there is none. The receiver passes it on
                        // to the debt pay-off screen.
                        if (notification.TypeInfo == NotificationTypesEnum.Debt)
                        {
                            intent.PutExtra("NotificationAlarmReceiverExtra_TransactionId", notification.UserInfo.ContainsKey("Uid") ? notification.UserInfo["Uid"] : string.Empty);
                        }
                        intent.SetData(uri);
                        intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                        // The receiver reads this back as the id of the notification it posts and
                        // as the request code of its tap intent.
                        intent.PutExtra("NotificationAlarmReceiverExtra_RequestId", requestCode);
                        // With UpdateCurrent, an existing matching PendingIntent takes these new
                        // extras; Immutable stops whoever fires it from filling in changes.
                        var pendingIntent = PendingIntent.GetBroadcast(Application.Context, requestCode, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
                        AlarmManager alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
                        // RtcWakeup uses wall-clock time and wakes the device. Set is inexact on
                        // newer Android versions, so delivery may be deferred.
                        alarmManager.Set(AlarmType.RtcWakeup, calendar.TimeInMillis, pendingIntent);
                    }
                }

                var serializedPendingNotificationsUris = IoCContainer.Container.Resolve<IJsonSerializer>().SerializeObject(urisStrings);
                settingsService.PendingNotifications = serializedPendingNotificationsUris;
                settingsService.PendingNotificationsRequestCodes = IoCContainer.Container.Resolve<IJsonSerializer>().SerializeObject(_pendingNotificationsRequestCodes);
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(" ********* NOTFIFICATION COMMIT ERROR = " + ex.Message + " " + ex.StackTrace);
            }

            System.Console.WriteLine("ALERT! Notifications pending");
        }

        /// <summary>
        /// Resets the counters so every commit numbers from the same bases: the first debt alarm of
        /// each commit gets 5000.
        /// </summary>
        private void InitPendingId()
        {
            SaleNotificationId = 1000;
            RetentionNotificationId = 2000;
            RepeatingNotificationId = 3000;
            FutureTransactionId = 4000;
            DailyBillId = 0;
            DebtNotificationsId = 5000;
            DailyNotificationId = 50;
        }

        /// <summary>
        /// Maps a notification type to its request code. Debt, RepeatingTransactionAlert and
        /// TransactionInFuture take the next number in their range, so three debt alarms in one
        /// commit get 5000, 5001 and 5002. Sale, RetentionAlert and OverdueUpcomingProactive always
        /// get their fixed base, Daily and ProactiveDaily share 50, and any other type gets 0.
        /// </summary>
        private int GetPendingId(NotificationTypesEnum type)
        {
            int id = 0;
            switch (type)
            {
                case NotificationTypesEnum.Debt:
                    {
                        id = DebtNotificationsId;
                        DebtNotificationsId++;
                        break;
                    }
                case NotificationTypesEnum.RepeatingTransactionAlert:
                    {
                        id = RepeatingNotificationId;
                        RepeatingNotificationId++;
                        break;
                    }
                case NotificationTypesEnum.TransactionInFuture:
                    {
                        id = FutureTransactionId;
                        FutureTransactionId++;
                        break;
                    }
                case NotificationTypesEnum.Sale:
                    {
                        id = SaleNotificationId;
                        break;
                    }
                case NotificationTypesEnum.Daily:
                    {
                        id = DailyNotificationId;
                        break;
                    }
                case NotificationTypesEnum.RetentionAlert:
                    {
                        id = RetentionNotificationId;
                        break;
                    }
                case NotificationTypesEnum.ProactiveDaily:
                    {
                        id = DailyNotificationId;
                        break;
                    }
                case NotificationTypesEnum.OverdueUpcomingProactive:
                    {
                        id = OverdueNotificationId;
                        break;
                    }
                default:
                    id = 0;
                    break;
            }

            return id;
        }

        /// <summary>
        /// Cancelling matches on request code, target receiver and data URI, not on extras. An
        /// intent with only the stored URI and code is therefore enough. Both lists are emptied
        /// afterwards.
        /// </summary>
        public override void DeleteAllNotifications()
        {
            int requestCodeIndex = 0;
            foreach (Android.Net.Uri uri in _pendingNotifications)
            {
                // we need to delete pending notification, as well as requestCode there.
                // we need to create actually exected uri for notification to undstand what it should cancel

                var intent = new Intent(Application.Context, typeof(NotificationAlarmReceiver));
                intent.SetFlags(ActivityFlags.GrantReadUriPermission);
                intent.SetData(uri);
                var pendingIntent = PendingIntent.GetBroadcast(Application.Context, _pendingNotificationsRequestCodes[requestCodeIndex++], intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);
                AlarmManager alarmManager = (AlarmManager)Application.Context.GetSystemService(Context.AlarmService);
                alarmManager.Cancel(pendingIntent);
            }

            _pendingNotifications.Clear();
            _pendingNotificationsRequestCodes.Clear();
        }

        /// <summary>
        /// Rebuilds each saved path with the same Uri builder, so it equals the URI first set as
        /// intent data. A null, empty, unreadable or empty-array value leaves the list empty, and
        /// errors are only logged.
        /// </summary>
        private void TryGetPendingNotifications()
        {
            try
            {
                var sp = Stopwatch.StartNew();
                var str = settingsService.PendingNotifications;
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }

                var fromJson = IoCContainer.Container.Resolve<IJsonSerializer>().DeserializeObject<List<string>>(str);
                if (fromJson != null && fromJson.Any())
                {
                    _pendingNotifications = fromJson.Select(x => new Android.Net.Uri.Builder().Path(x).Build()).ToList();
                }

                sp.Stop();
                System.Console.WriteLine($"********* TryGetPendingNotifications Ms = {sp.ElapsedMilliseconds}");
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// Restores the request codes with the same fallbacks. The two lists are restored
        /// separately, so their pairing holds only when both saved values come from the same
        /// commit.
        /// </summary>
        private void TryGetPendingNotificationsRequestCodes()
        {
            try
            {
                var sp = Stopwatch.StartNew();
                var str = settingsService.PendingNotificationsRequestCodes;
                if (string.IsNullOrEmpty(str))
                {
                    return;
                }

                var fromJson = IoCContainer.Container.Resolve<IJsonSerializer>().DeserializeObject<List<int>>(str);
                if (fromJson != null && fromJson.Any())
                {
                    _pendingNotificationsRequestCodes = fromJson;
                }

                sp.Stop();
                System.Console.WriteLine($"********* TryGetPendingNotifications Ms = {sp.ElapsedMilliseconds}");
            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.Message);
            }
        }
    }
}
