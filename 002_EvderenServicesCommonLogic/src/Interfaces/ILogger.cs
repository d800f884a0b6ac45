/*
 * Declares a minimal logger that only records errors with a message and an exception.
 */
using System;

namespace Evderen.Services.CommonLogic.Interfaces
{
    public interface ILogger
    {
        void Error(string message, Exception exception);
    }
}
