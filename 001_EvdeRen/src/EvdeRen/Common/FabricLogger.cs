/*
 * Implements both logger interfaces by recording each exception with Crashlytics and printing its
 * message to the console, while Error passes its message on to Report as the info text.
 */
using System;
using EvdeRen.Data.Common;
using Crashlytics = Bindings.CrashlyticsKit.Crashlytics;

namespace EvdeRen.Common
{
    using Evderen.Services.CommonLogic.Interfaces;

    public class FabricLogger : EvdeRen.Data.Common.ILogger, Evderen.Services.CommonLogic.Interfaces.ILogger
    {
        public void Report(Exception exception, string info = "")
        {
            Crashlytics.Instance.RecordException(exception);
            Console.WriteLine("Exception reported : {0}", exception.Message);
        }

        public void Error(string message, Exception exception)
        {
            this.Report(exception, message);
        }
    }
}
