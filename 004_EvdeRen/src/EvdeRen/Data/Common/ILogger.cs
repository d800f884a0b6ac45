/*
 * Logging contract: report an exception with an optional message, or log an error.
 */
using System;

namespace EvdeRen.Data.Common
{
    public interface ILogger
    {
        void Report(Exception exception, string message = null);
        void Error(string message, Exception exception);
    }
}
