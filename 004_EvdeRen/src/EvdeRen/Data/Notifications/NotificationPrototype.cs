/*
 * Data for a scheduled notification: its texts, fire time, type and priority. UserInfo starts as
 * an empty dictionary, so callers can add keys without a null check.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Data.Notifications
{
    public class NotificationPrototype
    {
        public string AlertBody { get; set; }
        public string AlertAction { get; set; }
        public DateTime FireDate { get; set; }
        public NotificationTypesEnum TypeInfo { get; set; }
        public int Priority { get; set; }
        public Dictionary<string, string> UserInfo { get; set; } = new Dictionary<string, string>();
    }
}
