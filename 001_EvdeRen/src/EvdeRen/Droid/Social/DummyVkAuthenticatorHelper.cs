/*
 * Stands in for a VK authenticator helper that does nothing: both URL getters return empty
 * strings, OpenUrl ignores its argument, and ValidateAuthenticationRespone accepts every response.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Logic.Socials;

namespace EvdeRen.Droid.Social
{
	public class DummyVkAuthenticatorHelper : IVkAuthenticatorHelper
	{
		public string GetRedirectionUrl ()
		{
			return "";
		}

		public string GetAuthUrlPrefix ()
		{
			return "";
		}

		#region IAuthHelper implementation

		public void OpenUrl (string url)
		{
		}

		#endregion

		#region IAuthHelper implementation

		public bool ValidateAuthenticationRespone (string response)
		{
			return true;
		}

		#endregion
	}
}
