namespace Logic.Socials
{
    /// <summary>
    /// Same members as IFbAuthenticatorHelper, but the two interfaces are unrelated types.
    /// </summary>
    public interface IVkAuthenticatorHelper
    {
        string GetRedirectionUrl();

        string GetAuthUrlPrefix();

        /// <summary>
        /// Opens URL in application specified way.
        /// </summary>
        void OpenUrl(string url);

        bool ValidateAuthenticationRespone(string response);
    }
}
