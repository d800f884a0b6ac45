using System.Collections.Generic;
using Android.Content;

namespace EvdeRen.Logic
{
    public interface IAnalyticsService
    {
        /// <summary>
        /// Log event for definite analytic service
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="param"></param>
        void LogEvent(AnalyticEventEnum eventName, string param);

        /// <summary>
        /// Log event for definite analytic service
        /// </summary>
        /// <param name="eventName"></param>
        /// <param name="param">Event parameters dictionary</param>
        void LogEvent(AnalyticEventEnum eventName, Dictionary<string, string> param = null);

        /// <summary>
        /// Revenue logging takes an Android Context, which ties this member to the Android
        /// platform.
        /// </summary>
        void LogRevenue(Context context, double revenue, string currency, string transactionId);

        /// <summary>
        /// Pair each StartTimedEvent with an EndTimedEvent for the same event name.
        /// </summary>
        void StartTimedEvent(AnalyticEventEnum eventName);

        void EndTimedEvent(AnalyticEventEnum eventName);
    }
}
