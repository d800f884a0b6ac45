/*
 * Forwards analytics events to Firebase through FirebaseAnalyticsFacade and echoes them to the
 * console. It converts revenue to US dollars before handing it to the Facebook-named helper.
 * Errors in each path are caught and reported through the injected logger rather than thrown to
 * the caller.
 */
using Android.Content;
using EvdeRen.Droid.Classes;
using EvdeRen.Logic.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace EvdeRen.Logic
{
    public class AndroidAnalyticsService
        : IAnalyticsService
    {
        readonly ICurrencyService currencyService;
        readonly Data.Common.ILogger logger;

        public AndroidAnalyticsService(ICurrencyService currencyService, Data.Common.ILogger logger)
        {
            this.logger = logger;
            this.currencyService = currencyService;
        }

        #region IAnalyticsService members

        /// <summary>
        /// This overload sends no event. It only reports an exception saying that the dictionary
        /// overload is the one to call on Android.
        /// </summary>
        public void LogEvent(AnalyticEventEnum eventName, string param)
        {
            this.logger.Report(new Exception(), "Android using wrong LogEvent method override");
        }

        public void LogEvent(AnalyticEventEnum eventName, Dictionary<string, string> param = null)
        {
            try
            {
                // A null dictionary sends the event without parameters. Either way the console
                // line joins pairs as key=value with semicolons, so {a:1, b:2} prints a=1;b=2.
                if (param is null)
                {
                    this.LogEventByFacebook(eventName.GetName());
                    FirebaseAnalyticsFacade.LogEvent(eventName.GetName(), null);
                }
                else
                {
                    this.LogEventByFacebook(
                        eventName.GetName(),
                        param
                        );
                    
                    FirebaseAnalyticsFacade.LogEvent(eventName.GetName(), param);
                }

                Console.WriteLine("***** LogEvent::{0}, params = {1} *****", eventName.GetName(), param != null ? string.Join(";", param.Select(x => x.Key + "=" + x.Value)) : "");
            }
            catch (Exception ex)
            {
                this.logger.Report(ex, string.Format("AnalyticService::LogEvent, event= {0}, param = {1}", eventName.GetName(), param));
            }
        }


        public void LogRevenue(Context context, double revenue, string currency, string transactionId)
        {
            try
            {
                // Only revenue and currency are used, and the amount is converted to USD first, so
                // context and transactionId do not affect the result.
                var anount = currencyService.ConvertToAnotherCurrency(Convert.ToDecimal(revenue), currency, "USD");
                LogRevenueByFacebook(anount, "USD");
            }
            catch (Exception ex)
            {
                this.logger.Report(ex, " AndroidAnalyticService :: LogRevenue ");
            }
        }

        /// <summary>
        /// Timed events are accepted and ignored on Android.
        /// </summary>
        public void StartTimedEvent(AnalyticEventEnum eventName)
        {
        }

        public void EndTimedEvent(AnalyticEventEnum eventName)
        {
        }

        #endregion

        #region private methods

        void LogRevenueByFacebook(decimal amount, string currency = "USD")
        {
            try
            {
                // Convert.ToString follows the current culture, which may write a comma as the
                // decimal separator. Replacing it gives the dot that BigDecimal parses, so 12,5
                // becomes 12.5.
                var osAmount = new Java.Math.BigDecimal(Convert.ToString(amount).Replace(",", "."));
            }
            catch (Exception ex)
            {
                this.logger.Report(ex, string.Format("AnalyticService::LogRevenueByFacebook, amount= {0}, currency = {1}", amount, currency));
            }
        }

        void LogEventByFacebook(string eventName)
        {
        }

        void LogEventByFacebook(string eventName, Dictionary<string, string> param)
        {
            var bundle = new Android.OS.Bundle();
            try
            {
                foreach (var key in param.Keys)
                {
                    var value = "";
                    param.TryGetValue(key, out value);

                    // Keys whose value is null or empty are left out of the bundle.
                    if (!string.IsNullOrEmpty(value))
                        bundle.PutString(key, value);
                }
            }
            catch (Exception ex)
            {
                this.logger.Report(ex, string.Format("AnalyticService::LogEventByFacebook, event= {0}, params = {1}", eventName, bundle));
            }
        }

        #endregion
    }
}
