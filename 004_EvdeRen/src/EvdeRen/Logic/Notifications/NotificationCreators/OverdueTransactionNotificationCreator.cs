/*
 * Builds the missed-transactions notification for a day, firing at 20:00 of that date's calendar
 * day with priority 2; the id argument is not used.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;

namespace EvdeRen.Logic.Notifications.NotificationCreators
{
    public class OverdueTransactionNotificationCreator : INotificationCreator<DateTime>
    {
        public NotificationPrototype Create(DateTime date, int id = 0)
        {
            return new NotificationPrototype
            {
                AlertBody = Text.Current.MissedTransactionsNotification,
                AlertAction = Text.Current.LogInTitle,
                FireDate = date.Date.AddHours(20),
                TypeInfo = NotificationTypesEnum.MissedTransactions,
                Priority = 2,
            };
        }
    }
}
