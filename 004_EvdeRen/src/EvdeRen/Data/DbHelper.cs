using System;
using System.Globalization;

namespace EvdeRen.Data
{
    public static class DbHelper
    {
        // Dates are stored as text in this format, so SQL can compare them with ToSqlDateString literals.
        public const string DateFormat = "yyyy'-'MM'-'dd' 'HH':'mm':'ss'.'fffffff";

        public static long CurrentTimestamp => DateTime.UtcNow.Ticks;

        public static string GenerateUid()
        {
            return Guid.NewGuid().ToString();
        }

        public static string ToSqlDateString(DateTime date)
        {
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }

        public class CountWrapper
        {
            public int Count { get; set; }
        }
    }
}
