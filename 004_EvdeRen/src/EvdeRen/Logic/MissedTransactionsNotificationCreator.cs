/*
 * Creates the missed-transactions reminder with fixed localized text, the caller's fire date and
 * priority 3. The id argument is not used.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;

namespace EvdeRen.Logic
{
    public class MissedTransactionsNotificationCreator : INotificationCreator<DateTime>
    {
        public NotificationPrototype Create(System.DateTime fireDate, int id = 0)
        {
            return new NotificationPrototype
            {
                AlertBody = Text.Current.MissedTransactionsNotification,
                AlertAction = Text.Current.LogInTitle,
                FireDate = fireDate,
                TypeInfo = NotificationTypesEnum.MissedTransactionsNotification,
                Priority = 3
            };
        }
    }
}
