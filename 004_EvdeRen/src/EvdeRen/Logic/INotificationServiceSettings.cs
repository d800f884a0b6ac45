/*
 * Declares notification settings: settable morning and evening times, each with its own enable
 * flag, read-only retention times, and ToDefault to reset them.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Logic
{
    public interface INotificationServiceSettings
    {
        DateTime MorningNotificationTime { get; set; }

        DateTime EveningNotificationTime { get; set; }

        Boolean MorningNotificationEnabled { get; set; }

        Boolean EveningNotificationEnabled { get; set; }

        IEnumerable<DateTime> RetentionNotifiactionTimes { get; }

        void ToDefault();
    }
}
