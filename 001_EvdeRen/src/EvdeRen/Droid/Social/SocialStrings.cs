/*
 * Holds the keys, URLs, package names and actions that the social login code passes through
 * intents, bundles and OAuth query strings for VK and Facebook, plus package-name lists for
 * Twitter, Facebook and VK clients. Everything is a constant except the three arrays, which are
 * static fields whose contents callers can change.
 */
using Android.Runtime;

namespace EvdeRen.Droid.Social
{
	public static class SocialStrings
	{
		/// <summary>
		/// VkUtils.CreateAuthIntent writes these four keys into the bundle sent to the VK app, with
		/// client_id stored as an int and revoke as a boolean.
		/// </summary>
		public const string VkExtraClientId = "client_id";
		public const string VkExtraScrope = "scope";
		public const string VkExtraApiVersion = "version";
		public const string VkExtraRevoke = "revoke";
		public const string VkResultIntentName = "com.vk.auth-token";
		public const string VkExtraTokenData = "extra-token-data";
		public const string VkExtraValidationRequest = "extra-validation-request";
		/// <summary>
		/// VkUtils.GetAuthUrlForWebViewLogin puts this value into the redirect_uri slot of the web
		/// login URL.
		/// </summary>
		public const string VkRedirectUrl = "https://oauth.vk.com/blank.html";
		public const string VkError = "error";
		public const string VkCancel = "cancel";
		/// <summary>
		/// TryParseAndSaveAuthResult reads the token as a string and expires_in as an int under
		/// these keys.
		/// </summary>
		public const string VkResponseAccessToken = "access_token";
		public const string VkResponseExpiresIn = "expires_in";
		public const string VkResponseUserId = "user_id";
		public const string VkResponseHttpsRequired = "https_required";
		/// <summary>
		/// CreateAuthIntent builds the native login intent only when this package is installed and
		/// this action resolves.
		/// </summary>
		public const string VkAppPackageName = "com.vkontakte.android";
		public const string VkAppAuthAction = "com.vkontakte.android.action.SDK_AUTH";
		/// <summary>
		/// The version segment in this URL repeats FbDialogGraphApiVersion, so changing one leaves
		/// the two out of step.
		/// </summary>
		public const string FbPrefixUrl = "https://m.facebook.com/v2.5/dialog/oauth";
		public const string FbRedirectUrl = "fbconnect://success";
		public const string FbCancelUri = "fbconnect://cancel";
		public const string FbDisplayTouch = "touch";
		/// <summary>
		/// Shares its value with VkResponseAccessToken, just as the proxy-auth client_id and scope
		/// keys share values with the VK extras.
		/// </summary>
		public const string FbAccessTokenKey = "access_token";
		public const string FbExpiresInKey = "expires_in";
		public const string FbDeniedScopesKey = "denied_scopes";
		public const string FbGrantedScopesKey = "granted_scopes";
		public const string FbSignedRequestKey = "signed_request";
		public const string FbAuthRequestKey = "request";
		public const string FbAudienceMe = "only_me";
		public const string FbAudienceFriends = "friends";
		public const string FbAudienceEveryone = "everyone";

		public const string FbProxyAuthActivity = "com.facebook.katana.ProxyAuth";
		public const string FbProxyAuthPermissionKey = "scope";
		public const string FbProxyAuthAppIdKey = "client_id";
		public const string FbProxyAuthE2EKey = "e2e";
		public const string FbDialogParamResponseType = "response_type";
		public const string FbDialogResponseTypeTokenAndSignedRequest = "token,signed_request";
		public const string FbDialogParamReturnScopes = "return_scopes";
		public const string FbDialogReturnScopesTrue = "true";
		public const string FbDialogParamDefaultAudience = "default_audience";
		public const string FbDialogParamLegacyOverride = "legacy_override";
		public const string FbDialogGraphApiVersion = "v2.5";
		public const string FbDialogParamAuthType = "auth_type";
		public const string FbDialogRerequestAuthType = "rerequest";

		public static string[] TwitterApps =	new string[] {
			"com.twitter.android",
			"com.twidroid",
			"com.handmark.tweetcaster",
			"com.thedeck.android"
		};

		public static string[] FacebookApps = new string[] {
			"com.facebook.katana",
			"com.facebook.orca",
			"com.facebook.wakizashi",
			"com.facebook.lite"
		};

		public static string[] VkApps = new string[]
		{
			"com.vkontakte.android",
		};
	}
}
