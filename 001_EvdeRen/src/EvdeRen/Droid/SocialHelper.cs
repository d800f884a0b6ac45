/*
 * Builds ACTION_VIEW intents that open the app's social and blog pages; the caller is expected to
 * start them. The Facebook intent first checks whether the Facebook app package is installed,
 * opening its profile URI in that case and the web follow URL from Text.Current otherwise.
 */
using Android.App;
using Android.Content;
using Android.Media;
using Android.Net;
using Android.Runtime;
using Android.Views;
using EvdeRen.Data;
using EvdeRen.Logic;

using System;


namespace EvdeRen.Droid
{
    public static class SocialHelper
    {
        public static Intent GetOpenFacebookIntent(Context context)
        {
            try
            {
                // GetPackageInfo throws when the package is not installed. The result is discarded
                // because the call serves only as a presence check that sends control to the
                // catch.
                context.PackageManager.GetPackageInfo("com.facebook.katana", 0);
                return new Intent(Intent.ActionView, Android.Net.Uri.Parse("fb://profile/000000000000000"));
            }
            catch (Exception ex)
            {
                return new Intent(Intent.ActionView, Android.Net.Uri.Parse(Text.Current.FacebookFollowUrl));
            }
        }

        public static Intent GetOpenTwitterIntent(Context context)
        {
            return new Intent(Intent.ActionView, Android.Net.Uri.Parse(Text.Current.TwitterFolowUrl));
        }

        public static Intent GetOpenCKBlogInent(Context context)
        {
            return new Intent(Intent.ActionView, Android.Net.Uri.Parse("http://medium.com/@example-blog"));
        }
    }
}
