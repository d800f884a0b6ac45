/*
 * Implements IDateTimeService with the system clock, giving local and UTC time and their tick
 * counts.
 */
using System;

namespace Services.CommonLogic.Common
{
    public class DateTimeService : IDateTimeService
    {
        public DateTime Now => DateTime.Now;

        public DateTime UtcNow => DateTime.UtcNow;

        public long Ticks => Now.Ticks;

        public long UtcTicks => UtcNow.Ticks;
    }
}
