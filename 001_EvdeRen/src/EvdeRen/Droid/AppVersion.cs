/*
 * Reads the app's build number and version name from the Android package manager.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;

namespace EvdeRen.Droid
{
    public static class AppVersion
    {
        public static int GetBuildNumber()
        {
            var ai = Application.Context.PackageManager.GetApplicationInfo(Application.Context.PackageName, PackageInfoFlags.MetaData);

            // Reads the integer BuildNumber entry from the application's manifest meta-data;
            // Bundle.GetInt returns 0 when the key is absent.
            return ai.MetaData.GetInt("BuildNumber");
        }

        /// <summary>
        /// Returns the package's version name, or an empty string when the package lookup throws
        /// NameNotFoundException.
        /// </summary>
        public static string GetVersionName()
        {
            string version = "";
            try
            {
                version = Application.Context.PackageManager.GetPackageInfo(
                    Application.Context.PackageName, 0).VersionName;
            }
            catch (PackageManager.NameNotFoundException e)
            {
                 Trace.Print(e);
            }
            return version;
        }
    }
}
