namespace Logic.Socials
{
    /// <summary>
    /// Describes what properties should have helper(auxilliary) class for Facebook authenticator.
    /// </summary>
    public interface IFbAuthenticatorHelper
    {
        /// <summary>
        /// Gets Url redirection that should be used by Authenticator.
        /// </summary>
        string GetRedirectionUrl();

        /// <summary>
        /// Gets Url prefix that should be used by Authenticator
        /// to be able to parse authentication response.
        /// </summary>
        string GetAuthUrlPrefix();

        /// <summary>
        /// Opens URL in application specified way.
        /// </summary>
        void OpenUrl(string url);


        /// <summary>
        /// Returns a plain bool, so callers learn nothing about why a response was rejected.
        /// </summary>
        bool ValidateAuthenticationRespone(string response);
    }
}
