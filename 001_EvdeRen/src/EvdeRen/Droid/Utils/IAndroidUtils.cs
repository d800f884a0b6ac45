/*
 * Android helper contract covering app and intent availability checks, a widget-update broadcast,
 * resolving an Activity from a Context, runtime permission requests and checks, opening app
 * settings, and a network availability check.
 */
namespace EvdeRen.Droid.Utils
{
    using System;
    using Android.App;
    using Android.Content;
    using Android.Content.PM;
    using AndroidX.AppCompat.App;

    public interface IAndroidUtils
    {
        bool IsAppInstalled(Context context, string uri);

        bool IsIntentAvailable(Context context, string action);

        void SendBroadcastToUpdateWidget(Context context);

        Activity GetActivity(Context context);

        bool StartRequestPermission(AppCompatActivity activity, string permission, int requestCode);

        void OpenAppSettingsActivity(AppCompatActivity activity);

        bool CheckPermission(AppCompatActivity activity, string permission);

        /// <summary>
        /// Receives the raw permission-result arguments together with the expected needRequestCode,
        /// a dialog title and two rationale texts. callback defaults to null, so callers may leave
        /// it out; when given, it receives a Permission.
        /// </summary>
        bool HandleRequestPermissionResult(
            AppCompatActivity activity,
            bool permissionRequested,
            int requestCode,
            string[] permissions,
            Permission[] grantResults,
            int needRequestCode,
            string title,
            string rationalContent,
            string forbiddenRationalContent,
            string permission,
            Action<Permission> callback = null);

        bool IsNetworkAvailable(Context context);
    }
}
