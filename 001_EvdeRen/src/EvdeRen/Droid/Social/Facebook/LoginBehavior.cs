namespace EvdeRen.Droid.Social.Facebook
{
    /// <summary>
    /// Declaration order gives the values 0, 1 and 2, so NATIVE_WITH_FALLBACK is the default, and
    /// inserting a member above shifts the stored numbers.
    /// </summary>
    public enum LoginBehavior
    {
        /// <summary>
        /// Attempts to use an installed Facebook app to perform a login via the Facebook Native Protocol;
        /// if that fails it will fallback to using authenticating through a Facebook webview.
        /// </summary>
        NATIVE_WITH_FALLBACK,

        /// <summary>
        /// Attempts to use an installed Facebook app to perform a login via the Facebook Native Protocol;
        /// if that fails then the login fails.
        /// </summary>
        NATIVE_ONLY,

        /// <summary>
        /// Using a browser based login by navigating through the Facebook   site.
        /// </summary>
        WEB_ONLY
    }
}
