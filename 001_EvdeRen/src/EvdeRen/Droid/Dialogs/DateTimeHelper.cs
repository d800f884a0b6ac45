/*
 * Converts Java epoch milliseconds to local time; 0 yields 1970-01-01 UTC as local time.
 */
using System;

namespace EvdeRen.Droid.Dialogs
{
    public static class DateTimeHelper
    {
        public static DateTime JavaDateMillisecondToDateTime(long milliseconds)
        {
            return DateTimeOffset.FromUnixTimeMilliseconds(milliseconds).LocalDateTime;
        }
    }
}
