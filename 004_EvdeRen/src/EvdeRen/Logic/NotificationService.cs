/*
 * Builds the app's local-notification schedule and routes taps on delivered notifications.
 * UpdateNotifications rebuilds NotificationsByDay from scratch and runs the Create* steps. Each
 * step turns data from the sale, transaction, debt and settings services into
 * NotificationPrototype objects through creator classes. Each result passes through
 * ScheduleNotification, which keeps, per calendar day, only the notifications with the lowest
 * Priority value. The abstract CommitNotification is then called. HandleLocalNotification reads
 * the type from a notification's user-info dictionary, logs an analytics event and raises the
 * matching event so other code can react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Notifications.NotificationCreators;
using EvdeRen.Logic.Services;
using EvdeRen.Premium;
using Evderen.Services.Analytics;
using Evderen.Services.CommonLogic.Interfaces;
using Evderen.Logic.Transactions.Interfaces;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Subclasses implement CommitNotification and RegisterForNotifications. The base only builds
    /// and clears NotificationsByDay, and calls CommitNotification right after UpdateNotifications
    /// fills it.
    /// </summary>
    public abstract class NotificationService : INotificationService
    {
        /// <summary>
        /// Keyed by the midnight of each FireDate. Every list holds notifications of a single
        /// Priority value, because ScheduleNotification only adds equal priorities and otherwise
        /// replaces the list or drops the new item. A new dictionary is assigned on each update or
        /// delete.
        /// </summary>
        protected Dictionary<DateTime, List<NotificationPrototype>> NotificationsByDay;
        private readonly ISaleService saleService;
        private readonly ITransactionService transactionService;
        private readonly IDebtService debtTransactionsService;
        private readonly INotificationServiceSettings settings;
        protected readonly ISettingsService settingsService;
        private readonly IAnalyticsService analyticService;
        protected readonly EvdeRen.Data.Common.ILogger logger;
        /// <summary>
        /// Each event starts with an empty delegate, so the code can raise it without a null check
        /// even when nobody has subscribed.
        /// </summary>
        public event Action<string> DebtNotificationReceived = delegate { };
        public event Action SaleNotificationReceived = delegate { };
        public event Action<Data.Transaction> RepeatingNotificationReceived = delegate { };
        public event Action FutureNotificationReceived = delegate { };
        public event Action BillNotificationReceived = delegate { };
        public event Action MissedTransactionsNotificationReceived = delegate { };

        /// <summary>
        /// One creator per notification kind, created once and reused on every UpdateNotifications
        /// call; each is passed to ScheduleNotification together with its matching input type.
        /// </summary>
        private DebtNotificationCreator _debtNotificationCreator = new DebtNotificationCreator();
        private SaleNotificationCreator _saleNotificationCreator = new SaleNotificationCreator();
        private RetentionNotificationCreator _retentionNotificationCreator = new RetentionNotificationCreator();
        private DailyBillNotificationCreator _dailyBillNotificationCreator = new DailyBillNotificationCreator();
        private MissedTransactionsNotificationCreator _missedTransactionsNotificationCreator = new MissedTransactionsNotificationCreator();
        private OverdueTransactionNotificationCreator overdueCreator = new OverdueTransactionNotificationCreator();
        private TransactionInFutureNotifcationCreator _transactionInFutureNotifcationCreator = new TransactionInFutureNotifcationCreator();
        private RepeatingNotificationCreator repeatingNotificationCreator = new RepeatingNotificationCreator();
        /// <summary>
        /// Only the Hour and Minute of ProfitTime are used, giving the 11:15 time of day for the
        /// sale notification; its date part plays no role.
        /// </summary>
        protected DateTime ProfitTime = new DateTime(1990, 07,16,11,15,00);
        protected NotificationService(
            ISaleService saleService,
            ITransactionService transactionService,
            IDebtService debtTransactionsService,
            ISettingsService settingsService,
            INotificationServiceSettings settings, IAnalyticsService analyticService, EvdeRen.Data.Common.ILogger logger)
        {
            this.logger = logger;
            this.analyticService = analyticService;
            this.settingsService = settingsService;
            this.debtTransactionsService = debtTransactionsService;
            this.saleService = saleService;
            this.transactionService = transactionService;
            this.settings = settings;
        }

        public abstract void CommitNotification();
        public abstract void RegisterForNotifications();

        /// <summary>
        /// When notifications are off, only DeleteAllNotifications runs and CommitNotification is
        /// not called. Otherwise an exception from any step stops the remaining Create* calls and
        /// CommitNotification, is written to the console, and leaves NotificationsByDay partly
        /// filled.
        /// </summary>
        public virtual void UpdateNotifications()
        {
            // Reset first so each update starts from an empty schedule instead of merging with the
            // previous one.
            NotificationsByDay = new Dictionary<DateTime, List<NotificationPrototype>>();

            if (settingsService.NotificationsEnabled)
            {
                try
                {
                    CreateDebtNotifications();
                    CreateSaleNotifications();
                    CreateRetentionNotifications();
                    CreateDailyBillNotifications();
                    CreateMissedTransactionsNotifications();
                    CreateTransactionsInFutureNotifications();

                    CommitNotification();
                }
                catch (Exception e)
                {
                    Console.WriteLine(e);
                }
            }
            else
            {
                DeleteAllNotifications();
            }
        }

        /// <summary>
        /// Set by HandledDebtTransactionNotification when a debt notification is tapped before the
        /// panels screen has loaded.
        /// </summary>
        public string DebtTransactionUid { get; set; }
        public bool DidPanelsViewControllerLoad { get; set; }

        /// <summary>
        /// Returns without effect on null or empty input, a missing type key, or a non-empty type
        /// string that Enum.TryParse rejects. An empty type string leaves typeInfo as Undefined,
        /// which no case matches, so nothing happens. Any exception, including one thrown by an
        /// event handler, ends in the empty catch.
        /// </summary>
        public virtual void HandleLocalNotification(Dictionary<string, string> userInfo)
        {
            try
            {
                if (userInfo == null || !userInfo.Any())
                {
                    return;
                }

                if (!userInfo.ContainsKey(UserInfoKeys.TypeInfoKey))
                {
                    return;
                }

                var typeInfo = NotificationTypesEnum.Undefined;
                var typeInfoString = userInfo[UserInfoKeys.TypeInfoKey];

                // Enum.TryParse also accepts numeric text, which it casts to the enum even when no
                // member has that value; the switch then matches no case.
                if (!string.IsNullOrEmpty(typeInfoString) && !Enum.TryParse(typeInfoString, out typeInfo))
                {
                    return;
                }


                switch (typeInfo)
                {
                    case NotificationTypesEnum.Debt:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationDebtOpened);
                        // The debt uid is read from the literal key "Uid"; without that key only
                        // the analytics event is logged.
                        if (userInfo.ContainsKey("Uid"))
                            HandledDebtTransactionNotification(userInfo["Uid"]);
                        break;
                    case NotificationTypesEnum.Sale:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationSaleOpened);
                        SaleNotificationReceived();
                        break;
                    case NotificationTypesEnum.RepeatingTransactions:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationReccurentOpened);
                        // Looks the transaction up by the uid stored under "transactionUid".
                        // Subscribers receive the Transaction object itself; a missing one is only
                        // logged as an error.
                        if (userInfo.ContainsKey("transactionUid"))
                        {
                            var transUid = userInfo["transactionUid"];
                            var transaction = transactionService.Get(transUid);
                            if (transaction != null)
                            {
                                RepeatingNotificationReceived(transaction);
                            }
                            else
                            {
                                logger.Error("Can't find Repeating Transaction", new NullReferenceException());
                            }
                        }
                        break;
                    case NotificationTypesEnum.FutureTransactions:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationFutureTransactionOpened);
                        FutureNotificationReceived();
                        break;
                    case NotificationTypesEnum.DailyBill:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationDailyBillOpened);
                        BillNotificationReceived();
                        break;
                    case NotificationTypesEnum.MissedTransactions:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationMissedTransactionsOpened);
                        // The flag is set before the event is raised, so handlers already see it.
                        settingsService.NeedReollacateMissedTransactions = true;
                        MissedTransactionsNotificationReceived();
                        break;
                    // Retention and Daily taps are only counted in analytics; no event is raised.
                    case NotificationTypesEnum.Retention:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationRetentionOpened);
                        break;
                    case NotificationTypesEnum.Daily:
                        analyticService.LogEvent(AnalyticEventEnum.NotificationDailyOpened);
                        break;
                }



            }
            catch
            {

            }
        }

        /// <summary>
        /// Logs, for each type, the same analytics event that HandleLocalNotification logs, without
        /// raising events or touching settings. Types without a case log nothing.
        /// </summary>
        public void LogNotificationAnalyticEvents(NotificationTypesEnum notificationType)
        {
            switch (notificationType)
            {
                case NotificationTypesEnum.Debt:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationDebtOpened);
                    break;
                case NotificationTypesEnum.Sale:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationSaleOpened);
                    break;
                case NotificationTypesEnum.Retention:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationRetentionOpened);
                    break;
                case NotificationTypesEnum.RepeatingTransactions:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationReccurentOpened);
                    break;
                case NotificationTypesEnum.FutureTransactions:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationFutureTransactionOpened);
                    break;
                case NotificationTypesEnum.Daily:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationDailyOpened);
                    break;
                case NotificationTypesEnum.DailyBill:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationDailyBillOpened);
                    break;
                case NotificationTypesEnum.MissedTransactions:
                    analyticService.LogEvent(AnalyticEventEnum.NotificationMissedTransactionsOpened);
                    break;


            }
        }

        /// <summary>
        /// The base only drops the in-memory schedule; the method is virtual so subclasses can
        /// extend it.
        /// </summary>
        public virtual void DeleteAllNotifications()
        {
            NotificationsByDay = new Dictionary<DateTime, List<NotificationPrototype>>();
        }

        /// <summary>
        /// Keeps opened debts whose deadline is not DateTime.MinValue and falls today or later.
        /// Because the comparison uses .Date, a deadline earlier today still qualifies.
        /// </summary>
        protected void CreateDebtNotifications()
        {
            var debtTransactions = debtTransactionsService.GetOpenedDebtTransactions()
                .Where(t => t.DebtDeadLine != DateTime.MinValue && t.DebtDeadLine.Date >= DateTime.Now.Date);

            foreach (var debtTransaction in debtTransactions)
            {
                ScheduleNotification(debtTransaction, _debtNotificationCreator);
            }
        }

        protected void CreateSaleNotifications()
        {
            // Runs only while ShowSaleNotification holds. Example: if DateForSale is day D at
            // midnight, the notification fires on D at 11:15.
            if (saleService.ShowSaleNotification)
            {
                var saleDateTime = saleService.DateForSale

                    .AddHours(ProfitTime.Hour)

                    .AddMinutes(ProfitTime.Minute);
                // Marks the result as local time, whatever Kind DateForSale carried.
                saleDateTime = DateTime.SpecifyKind(saleDateTime, DateTimeKind.Local);
                ScheduleNotification(saleDateTime, _saleNotificationCreator);
            }
        }

        /// <summary>
        /// Works in two phases. First, each of the six days after today gets one notification per
        /// configured retention time (zero, one or two), with id 0. Then every day from today+7 up
        /// to one month ahead is checked. The first of a month gets 10:00 and the last day of a
        /// month gets 20:00, both with id 1. Otherwise Mondays get 10:00 and Sundays 20:00, both
        /// with id 2, and all other days get nothing.
        /// </summary>
        protected void CreateRetentionNotifications()
        {
            var date = DateTime.Now.Date;

            for (int i = 1; i < 7; i++)
            {
                var retentionDate = date.AddDays(i);

                foreach (var time in settings.RetentionNotifiactionTimes)
                {
                    var sellFireDate = retentionDate

                        .AddHours(time.Hour)
                        .AddMinutes(time.Minute);

                    ScheduleNotification(sellFireDate, _retentionNotificationCreator);
                }
            }

            var today = DateTime.Now.Date;
            var dateByMonth = today.AddDays(7);

            // dateByMonth is a midnight, while the bound carries the current time of day, so the
            // day exactly one month ahead is still included. Example: if today+7 is a Monday, it
            // gets 10:00 with id 2, unless it is also the 1st, which takes precedence with id 1.
            while ((DateTime.Now.AddMonths(1) - dateByMonth).TotalDays >= 0)
            {
                if (dateByMonth.Day == 1)
                {
                    var sellFireDate = dateByMonth.Date.AddHours(10);

                    ScheduleNotification(sellFireDate, _retentionNotificationCreator, 1);
                }
                else if (dateByMonth.Date.AddDays(1).Month != dateByMonth.Date.Month)
                {
                    // Tomorrow falling in another month means this is the last day of the month.
                    var sellFireDate = dateByMonth.Date.AddHours(20);

                    ScheduleNotification(sellFireDate, _retentionNotificationCreator, 1);
                }
                else if (dateByMonth.DayOfWeek == DayOfWeek.Monday)
                {
                    var sellFireDate = dateByMonth.Date.AddHours(10);

                    ScheduleNotification(sellFireDate, _retentionNotificationCreator, 2);
                }
                else if (dateByMonth.DayOfWeek == DayOfWeek.Sunday)
                {
                    var sellFireDate = dateByMonth.Date.AddHours(20);

                    ScheduleNotification(sellFireDate, _retentionNotificationCreator, 2);
                }

                dateByMonth = dateByMonth.AddDays(1);
            }
        }

        /// <summary>
        /// Non-repeating future transactions get one notification each. Those with a
        /// RepeatingParentId get two from the repeating creator, with ids 0 and 1, and
        /// ScheduleNotification then decides per day which ones survive. If any transaction is
        /// overdue, one extra notification is created for today's midnight.
        /// </summary>
        protected void CreateTransactionsInFutureNotifications()
        {
            foreach (var transactionInFuture in transactionService.GetFutureTransactions())
            {
                if (string.IsNullOrWhiteSpace(transactionInFuture.RepeatingParentId))
                {
                    ScheduleNotification(transactionInFuture, _transactionInFutureNotifcationCreator);
                }
                else
                {
                    ScheduleNotification(transactionInFuture, repeatingNotificationCreator);
                    ScheduleNotification(transactionInFuture, repeatingNotificationCreator, 1);
                }
            }

            if (transactionService.HasOverdueTransactions())
            {
                ScheduleNotification(DateTime.Now.Date, overdueCreator);
            }
        }

        /// <summary>
        /// Only with daily reports on. If GetForPeriod from today's midnight to tomorrow's midnight
        /// returns anything, one notification is scheduled for 12:00 tomorrow.
        /// </summary>
        protected void CreateDailyBillNotifications()
        {
            if (settingsService.DailyReportsEnabled)
            {
                var transactionsTomorrow =

                    transactionService
                        .GetForPeriod(DateTime.Now.Date, DateTime.Now.Date.AddDays(1))
                        .Any();

                if (transactionsTomorrow)
                {
                    var notificationDate = DateTime.Now.Date
                        .AddDays(1)
                        .AddHours(12);

                    ScheduleNotification(notificationDate, _dailyBillNotificationCreator);
                }
            }
        }

        /// <summary>
        /// Schedules five notifications at 20:00 local time, on days +3, +10, +17, +24 and +31 from
        /// today.
        /// </summary>
        protected void CreateMissedTransactionsNotifications()
        {
            var time = DateTime.Now.AddDays(3).Date.AddHours(20);
            for (int i = 0; i <= 4; i++)
            {
                ScheduleNotification(DateTime.SpecifyKind(time, DateTimeKind.Local), _missedTransactionsNotificationCreator);
                time = time.AddDays(7);
            }
        }

        /// <summary>
        /// Generic over the creator's input, so transactions, debts and plain DateTime values share
        /// one path. A null result from Create means no notification and is skipped; id is only
        /// forwarded to Create. Per day, lower Priority values win: a new notification joins a day
        /// whose list has its priority, replaces the whole list if its priority is lower, and is
        /// dropped if it is higher.
        /// </summary>
        private void ScheduleNotification<T>(T creatorParam, INotificationCreator<T> notificationCreator, int id = 0)
        {
            var notification = notificationCreator.Create(creatorParam, id);

            if (notification == null)
            {
                return;
            }

            var date = notification.FireDate.Date;

            if (NotificationsByDay.ContainsKey(date))
            {
                var notifications = NotificationsByDay[date];

                // Distinct keeps first-appearance order. Since a day's list is never empty and
                // holds one priority only, this list has exactly one element.
                var sortedPriorities = notifications.Select(not => not.Priority).ToList().Distinct().ToList();
                var prioritiesToRemove = new List<int>();

                // Example: the day holds two priority-2 items. A new priority-2 item is added,
                // making three. A new priority-1 item marks 2, both old items are removed, and the
                // emptied day becomes [new]. A new priority-3 item hits break and nothing changes.
                foreach (var priority in sortedPriorities)
                {
                    if (notification.Priority > priority)
                    {
                        break;
                    }
                    else if (notification.Priority < priority)
                    {
                        prioritiesToRemove.Add(priority);
                    }
                    else if (notification.Priority == priority)
                    {
                        NotificationsByDay[date].Add(notification);
                    }
                }

                if (prioritiesToRemove.Any())
                {
                    foreach (var priority in prioritiesToRemove)
                    {
                        notifications.RemoveAll(not => not.Priority == priority);
                    }

                    // Replaces the emptied day with a list holding only the new notification.
                    if (!notifications.Any())
                    {
                        NotificationsByDay.Remove(date);
                        NotificationsByDay.Add(date, new List<NotificationPrototype> { notification });
                    }
                }
            }
            else
            {
                NotificationsByDay.Add(date, new List<NotificationPrototype> { notification });
            }
        }

        /// <summary>
        /// Ignores null or empty uids. If the panels screen has loaded, subscribers get the uid at
        /// once. Otherwise it is stored in DebtTransactionUid and no event fires.
        /// </summary>
        protected virtual void HandledDebtTransactionNotification(string debtTransactionUid)
        {
            if (string.IsNullOrEmpty(debtTransactionUid))
            {
                return;
            }

            if (DidPanelsViewControllerLoad)
            {
                DebtNotificationReceived(debtTransactionUid);
            }
            else
            {
                DebtTransactionUid = debtTransactionUid;
            }
        }
    }
}
