/*
 * Stores notification preferences in ISettingsStorage under fixed string keys, so every getter
 * reads storage and every setter writes to it immediately, followed by Save. The constructor fills
 * in defaults once, guarded by a stored init flag. RetentionNotifiactionTimes combines the morning
 * and evening settings into the list of times NotificationService uses for its daily retention
 * notifications.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public class NotificationServiceSettings : INotificationServiceSettings
    {
        private readonly ISettingsStorage storage;

        public NotificationServiceSettings(ISettingsStorage storage)
        {
            this.storage = storage;
            // Defaults are written before the flag. A first run cut short in between applies them
            // again next time, and later runs never overwrite the user's choices.
            if (!IsInited)
            {
                ToDefault();
                IsInited = true;
            }
        }

        private bool IsInited
        {
            get { return storage.GetBool("NotificationServiceSettingsInited"); }
            set
            {
                storage.SetBool("NotificationServiceSettingsInited", value);
                Save();
            }
        }


        public bool EveningNotificationEnabled
        {
            get { return storage.GetBool("EveningNotificationEnabled"); }
            set
            {
                storage.SetBool("EveningNotificationEnabled", value);
                Save();
            }
        }

        /// <summary>
        /// Kept as DateTime ticks; NotificationService reads only the Hour and Minute.
        /// </summary>
        public DateTime EveningNotificationTime
        {
            get { return new DateTime(storage.GetLong("EveningNotificationTime")); }
            set
            {
                storage.SetLong("EveningNotificationTime", value.Ticks);
                Save();
            }
        }

        public bool MorningNotificationEnabled
        {
            get { return storage.GetBool("MorningNotificationEnabled"); }
            set
            {
                storage.SetBool("MorningNotificationEnabled", value);
                Save();
            }
        }

        public DateTime MorningNotificationTime
        {
            get { return new DateTime(storage.GetLong("MorningNotificationTime")); }
            set
            {
                storage.SetLong("MorningNotificationTime", value.Ticks);
                Save();
            }
        }

        /// <summary>
        /// Returns the morning time first, then the evening time. The list is empty when both are
        /// off, which leaves the first retention phase with nothing to schedule.
        /// </summary>
        public IEnumerable<DateTime> RetentionNotifiactionTimes
        {
            get
            {
                var result = new List<DateTime>();
                if (MorningNotificationEnabled)
                {
                    result.Add(MorningNotificationTime);
                }
                if (EveningNotificationEnabled)
                {
                    result.Add(EveningNotificationTime);
                }
                return result;
            }
        }

        public void ToDefault()
        {
            MorningNotificationEnabled = true;
            EveningNotificationEnabled = true;

            // Uses year-1, day-1 dates: only the time of day, 12:00 and 19:00, matters.
            MorningNotificationTime = new DateTime(1, 1, 1, 12, 0, 0);
            EveningNotificationTime = new DateTime(1, 1, 1, 19, 0, 0);
        }



        void Save()
        {
        }
    }

}
