/*
 * Creates the sale reminder with fixed localized text, the caller's fire date and priority 1. The
 * id argument is not used.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;

namespace EvdeRen.Logic
{
    public class SaleNotificationCreator : INotificationCreator<DateTime>
    {
        public NotificationPrototype Create(System.DateTime fireDate, int id = 0)
        {
            return new NotificationPrototype
            {
                AlertBody = Text.Current.SaleNotification,
                AlertAction = Text.Current.LogInTitle,
                FireDate = fireDate,
                TypeInfo = NotificationTypesEnum.SaleNotification,
                Priority = 1
            };
        }
    }
}
