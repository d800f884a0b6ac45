/*
 * Builds the two VK login routes and turns their results into a saved token. CreateAuthIntent
 * targets the installed VK app, GetAuthUrlForWebViewLogin fills the OAuth URL template from the
 * static settings, and TryParseAndSaveAuthResult checks an activity result and writes the token to
 * the injected account storage.
 */
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Logic.Socials;
using System;


namespace EvdeRen.Droid.Social.Vk
{
    public class VkUtils : IVkUtils
    {
        #region variable

        private readonly ISocialAccountsStorage socialAccountStorage;
        private readonly EvdeRen.Droid.Utils.IAndroidUtils androidUtils;

        #endregion

        #region Ctor

        public VkUtils(ISocialAccountsStorage socialAccountStorage, EvdeRen.Droid.Utils.IAndroidUtils androidUtils)
        {
            this.androidUtils = androidUtils;
            this.socialAccountStorage = socialAccountStorage;
        }

        #endregion

        #region static variables

        /// <summary>
        /// Slots in order: client id, scope, redirect URI, API version, revoke flag; the defaults
        /// give scope=wall,photos, v=5.40 and revoke=1, inserted without URL encoding.
        /// </summary>
        public static string AuthUrl = "https://oauth.vk.com/authorize?client_id={0}&scope={1}&redirect_uri={2}&display=mobile&v={3}&response_type=token&revoke={4}";
        public static string VkApiVersion = "5.40";
		public static int VkClientId = 0;
        public static string VkScope = "wall,photos";

        #endregion


        #region IVkUtils implementation

        public Intent CreateAuthIntent(Context appCtx)
        {
            var extras = new Bundle();
            extras.PutString(SocialStrings.VkExtraApiVersion, VkApiVersion);
            extras.PutInt(SocialStrings.VkExtraClientId, VkClientId);
            extras.PutBoolean(SocialStrings.VkExtraRevoke, true);
            extras.PutString(SocialStrings.VkExtraScrope, VkScope);

            // Both checks must pass; the null returned otherwise makes VkServiceActivity fall back
            // to the web view.
            if (this.androidUtils.IsAppInstalled(appCtx, SocialStrings.VkAppPackageName) &&
                this.androidUtils.IsIntentAvailable(appCtx, SocialStrings.VkAppAuthAction))
            {
                var auth = new Intent(SocialStrings.VkAppAuthAction);
                auth.PutExtras(extras);
                return auth;
            }

            return null;
        }

        public string GetAuthUrlForWebViewLogin()
        {
            var redirectUrl = SocialStrings.VkRedirectUrl;
            return string.Format(AuthUrl, VkClientId, VkScope, redirectUrl, VkApiVersion, 1);
        }

        public bool TryParseAndSaveAuthResult(int requestCode, Result resultCode, Intent data)
        {
            // Only an Ok result for request code 10485 that carries extras is read; anything else
            // returns false without touching storage.
            if (requestCode == 10485
                && resultCode == Result.Ok
                && data != null
                && data.Extras != null)
            {
                var token = data.Extras.GetString(SocialStrings.VkResponseAccessToken);
                var expiresIn = data.Extras.GetInt(SocialStrings.VkResponseExpiresIn);

                // Bundle.GetInt yields 0 for a missing key, so an absent expiry rejects the result
                // just like an empty token; on success the token and lifetime are saved under
                // SocialServiceType.Vk.
                if (!string.IsNullOrEmpty(token) && expiresIn != 0)
                {
                    System.Console.WriteLine(" *************  token received, expiresIn = {0} ", expiresIn);
                    socialAccountStorage.Save(SocialServiceType.Vk, token, expiresIn);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For example, "a=1&amp;b=2" gives {a: 1, b: 2} with values left undecoded. null returns
        /// null, but an empty string, a pair without '=' or a repeated name throws, and text after
        /// a second '=' is dropped.
        /// </summary>
        public Dictionary<string, string> ExplodeQueryString(string queryString)
        {
            if (queryString == null)
                return null;

            var nameValueStrings = queryString.Split('&');
            var result = new Dictionary<string, string>();
            foreach (var nameValueString in nameValueStrings)
            {
                var nameValue = nameValueString.Split('=');
                result.Add(nameValue[0], nameValue[1]);
            }
            return result;
        }

        #endregion
    }
}
