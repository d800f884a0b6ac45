/*
 * Creates a retention reminder whose text is chosen by id: 0 for regular users, 1 for a month of
 * inactivity and 2 for a week. Id 0 gets the Retencion type and every other id gets
 * RetencionInactive. An id outside 0 to 2 gets an empty body but still the inactive type.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;

namespace EvdeRen.Logic
{
    public class RetentionNotificationCreator : INotificationCreator<DateTime>
    {
        public NotificationPrototype Create(System.DateTime fireDate, int id = 0)
        {
            string message = "";
            switch (id)
            {
                case 0:
                    message = Text.Current.RetentionNotificationForRegular;                    
                    break;                
                case 1:
                    message = Text.Current.RetentionNotificationForIncativeMonth;
                    break;
                case 2:
                    message = Text.Current.RetentionNotificationForIncativeWeek;
                    break;
            }
            return new NotificationPrototype
            {
                AlertBody = message,
                AlertAction = Text.Current.LogInTitle,
                FireDate = fireDate,
                TypeInfo = id == 0 ? NotificationTypesEnum.Retencion : NotificationTypesEnum.RetencionInactive,
                Priority = 3
            };
        }
    }
}
