using System;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Both checks report failure as false, so callers must branch on the result.
    /// </summary>
    public interface IResponseValidator
    {
        /// <summary>
        /// Checks if server response was successful. Returns true if validation passed, false if it didn't
        /// </summary>
        /// <param name="args"></param>
        bool Validate(CallCompletedEventArgs args);

        /// <summary>
        /// Checks that email was in valid email format. Returns true if email is valid, false if it isn't
        /// </summary>
        bool ValidateEmail(String email);
    }
}
