/*
 * Reads the AnalyticEventDescription attribute off an AnalyticEventEnum member by reflection to
 * get its event name, and trims strings to Firebase length limits.
 */
using System;
using System.Reflection;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public static class AppAnalyticsEventEnumExtensions
    {
        public static string GetName(this AnalyticEventEnum id)
        {
            var attr = id.GetAttr();

            // A missing attribute or an empty Name falls back to a fixed placeholder text.
            return string.IsNullOrEmpty(attr?.Name) ? "Not Define Event - Say hello to Developer" : attr.Name;
        }

        public static AnalyticEventDescription GetAttr(this AnalyticEventEnum p)
        {
            return (AnalyticEventDescription)ForValue(p).GetCustomAttribute(typeof(AnalyticEventDescription));
        }

        private static MemberInfo ForValue(AnalyticEventEnum p)
        {
            var enumTypeInfo = typeof(AnalyticEventEnum);
            return enumTypeInfo.GetField(Enum.GetName(enumTypeInfo, p));
        }

        public static string ToFirebaseName(this string eventName)
        {
            var result = eventName.Replace(" ", "_");
            // Spaces become underscores, and results over 39 characters are cut to 38, so a
            // 45-character name yields 38 characters while one of exactly 39 stays whole.
            return result.Length > 39 ? result.Substring(0, 38) : result;
        }

        public static string ToFirebaseParam(this string eventParam)
        {
            // Same pattern: values over 99 characters are cut to 98.
            return eventParam.Length > 99 ? eventParam.Substring(0, 98) : eventParam;
        }
    }
}
