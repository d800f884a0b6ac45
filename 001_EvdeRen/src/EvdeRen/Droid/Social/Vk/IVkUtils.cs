/*
 * VK auth helper contract in two regions: a default Intent factory taking a Context, and
 * native-specific members for a web-view URL, activity-result handling and splitting a query
 * string into a string dictionary.
 */
namespace EvdeRen.Droid.Social.Vk
{
    using System.Collections.Generic;
    using Android.App;
    using Android.Content;

    public interface IVkUtils
    {
        #region Default implementation

        Intent CreateAuthIntent(Context appCtx);

        #endregion Default implementation

        #region Native Specific

        string GetAuthUrlForWebViewLogin();

        bool TryParseAndSaveAuthResult(int requestCode, Result resultCode, Intent data);

        Dictionary<string, string> ExplodeQueryString(string queryString);

        #endregion Native Specific
    }
}
