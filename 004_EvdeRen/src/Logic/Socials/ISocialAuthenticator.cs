using System;

namespace Logic.Socials
{
    /// <summary>
    /// Describes methods for social services authentication.
    /// </summary>
    /// <remarks>
    /// Applications set up app_key to identify itself for social service.
    /// There is no need of application's app_key for authentication by the service.
    /// </remarks>
    public interface ISocialAuthenticator
    {
        /// <summary>
        /// Read-only here; this interface gives no way to set the account directly. Authenticate
        /// reports success only through its onComplete flag.
        /// </summary>
        SocialAccount Account { get; }

        /// <summary>
        /// Authenticates user by social service.
        /// </summary>
        void Authenticate(Action<bool> onComplete);

        /// <summary>
        /// Tries parse social service response with authentication token.
        /// </summary>
        /// <returns>
        /// <b>true</b> if the response is valid; otherwise, <b>false</b>.
        /// </returns>
        bool TryParseAuthenticationRespone(string response);
    }
}
