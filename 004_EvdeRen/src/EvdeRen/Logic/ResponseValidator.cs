/*
 * Decides whether a completed server call succeeded and turns a failed call into user-facing text
 * from Text.Current. The static methods do the work and the two instance methods expose them
 * through IResponseValidator. GetErrorMessage checks in a fixed order: cancellation first, then a
 * transport error or missing response, and only then the server's result code.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public class ResponseValidator : IResponseValidator
    {
        /// <summary>
        /// Matches a local part built from the listed characters, then "@", then one or more domain
        /// labels each ending in a dot, then a 2 to 4 character final label; IgnoreCase lets
        /// upper-case local parts match. IsMatch throws on a null string.
        /// </summary>
        private static readonly Regex EmailRegex = new Regex(@"^[-a-z0-9!#$%&'*+/=?^_`{|}~]+(\.[-a-z0-9!#$%&'*+/=?^_`{|}~]+)*@([A-z0-9][-A-z0-9]+\.)+[A-z]{2,4}",
            RegexOptions.Compiled | RegexOptions.IgnoreCase);

        public static bool IsValidEmail(String email)
        {
            return EmailRegex.IsMatch(email);
        }

        /// <summary>
        /// The checks run in this order so that Result is read only after a response is known to
        /// exist.
        /// </summary>
        public static Boolean IsValid(CallCompletedEventArgs args)
        {
            if(args.Cancelled)
                return false;
            if(args.Error != null)
                return false;
            if(!args.HasResponse)
                return false;
            return args.Result == Proto.Result.OK;
        }

        public static String GetErrorMessage(CallCompletedEventArgs args)
        {
            if(args.Cancelled)
                return Text.Current.NoInternetConnection;

            // A WebException whose status means the host could not be reached reports no
            // connection; any other error or a missing response reports a server error.
            if(args.Error != null || !args.HasResponse)
            {
                var webException = args.Error as WebException;
                if(webException != null)
                {
                    switch(webException.Status)
                    {
                        case WebExceptionStatus.ConnectFailure:
                        case WebExceptionStatus.NameResolutionFailure:
                        case WebExceptionStatus.ProxyNameResolutionFailure:
                        case WebExceptionStatus.KeepAliveFailure:
                            return Text.Current.NoInternetConnection;
                    }
                }
                return Text.Current.ServerError;
            }

            // OK and any unlisted result code both give an empty string, so an empty message means
            // there is nothing to show.
            switch(args.Result)
            {
                case Proto.Result.OK:
                    return String.Empty;

                case Proto.Result.Error:
                    return Text.Current.ServerError;

                case Proto.Result.WrongCredential:
                    return Text.Current.WrongCredential;

                case Proto.Result.IncompatibleVersion:
                    return Text.Current.IncompatibleVersion;

                case Proto.Result.EmailExists:
                    return Text.Current.EmailAlreadyInUse;

                case Proto.Result.EmailNotExists:
                    return Text.Current.EmailNotExists;

                case Proto.Result.TooManyDevicesPerUser:
                    return Text.Current.DevicesLimitExceeded;

                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// These instance wrappers just forward to the static checks.
        /// </summary>
        public bool Validate(CallCompletedEventArgs args)
        {
            return IsValid(args);
        }

        public bool ValidateEmail(String email)
        {
            return IsValidEmail(email);
        }
    }
}
