/*
 * Android helpers used across the app. They check installed packages and intent handlers, read the
 * status bar height, and walk a context back to its Activity. They also trigger a redraw of the
 * home screen widget and check network state. The permission helpers work as a pair:
 * StartRequestPermission asks the system, and HandleRequestPermissionResult interprets the answer.
 * That can mean showing a rationale dialog that asks again, or sending the user to the app's
 * settings screen.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using AndroidX.Core.Content;
using EvdeRen.Data;
using EvdeRen.Droid.Widget;

namespace EvdeRen.Droid.Utils
{
	public class AndroidUtils : IAndroidUtils
	{
		public bool IsAppInstalled(Context context, string uri)
		{
			try
			{
				// The argument is treated as a package name. A missing package throws
				// NameNotFoundException, which means "not installed".
				context.PackageManager.GetPackageInfo(uri, PackageInfoFlags.Activities);
				return true;
			}
			catch (PackageManager.NameNotFoundException)
			{
				return false;
			}
		}

		public bool IsIntentAvailable(Context context, string action)
		{
			bool found;
			try
			{
				var intent = new Intent(action);
				var list = context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);
				// A null or empty result, or any exception while querying, counts as unavailable.
				found = list != null && list.Any();
			}
			catch (Exception)
			{
				found = false;
			}
			return found;
		}

		public int GetStatusBarHeight(Context context)
		{
			int result = 0;
			// Looks up the platform's own dimension by name. An id of 0 means it was not found,
			// and the method then returns 0.
			int resourceId = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
			if (resourceId > 0) {
				result = context.Resources.GetDimensionPixelSize(resourceId);
			}
			return result;
		}

		public void SendBroadcastToUpdateWidget(Context context)
		{
			var intent = new Intent(context, typeof(EvdeRenWidget));
			intent.SetAction(Android.Appwidget.AppWidgetManager.ActionAppwidgetUpdate);

			// Collects the ids of every placed widget instance, so the update broadcast covers all
			// of them.
			int[] ids = Android.Appwidget.AppWidgetManager.GetInstance(context.ApplicationContext).GetAppWidgetIds(new ComponentName(context.ApplicationContext, Java.Lang.Class.FromType(typeof(EvdeRenWidget)).Name));

			intent.PutExtra("appWidgetIds", ids);
			context.SendBroadcast(intent);
		}

		public Activity GetActivity(Context context)
		{
			// Unwraps BaseContext layer by layer until an Activity is found. Returns null once the
			// chain reaches a context that is not a wrapper.
			while (context is ContextWrapper)
			{
				if (context is Activity)
				{
					return (Activity)context;
				}
				context = ((ContextWrapper)context).BaseContext;
			}
			return null;
		}

		public bool StartRequestPermission(AndroidX.AppCompat.App.AppCompatActivity activity, string permission, int requestCode)
		{
			// Runtime permissions exist from API 23. Below that, permissions are granted at
			// install and this returns true. A false return means a request is now pending, and
			// its outcome reaches HandleRequestPermissionResult with requestCode.
			if ((int)Build.VERSION.SdkInt >= 23)
			{
				if (ContextCompat.CheckSelfPermission(activity, permission) == Permission.Denied)
				{
					activity.RequestPermissions(new string[]{permission}, requestCode);
					return false;
				}
				return true;
			}
			return true;
		}

		public bool CheckPermission(AndroidX.AppCompat.App.AppCompatActivity activity, string permission)
		{
			if ((int)Build.VERSION.SdkInt >= 23)
			{
				if (ContextCompat.CheckSelfPermission(activity, permission) == Permission.Denied)
				{
					return false;
				}
			}
			return true;
		}

		public void OpenAppSettingsActivity(AndroidX.AppCompat.App.AppCompatActivity activity)
		{
			var intent = new Intent(Android.Provider.Settings.ActionApplicationDetailsSettings);
			var packageUri = Android.Net.Uri.FromParts("package", activity.PackageName, null);
			intent.SetData(packageUri);
			activity.StartActivityForResult(intent, 193);
		}

		/// <summary>
		/// Returns true only when the rationale dialog was shown and a new request will follow from
		/// it. Results for other request codes are ignored.
		/// </summary>
		public bool HandleRequestPermissionResult(AndroidX.AppCompat.App.AppCompatActivity activity, bool permissionRequested, int requestCode, string[] permissions,
		                                          Permission[] grantResults, int needRequestCode,
		                                          string title, string rationalContent, string forbiddenRationalContent,
		                                          string requiredPermission, Action<Permission> callback = null)
		{
			if (requestCode == needRequestCode)
			{
				// Only the first grant result is checked, so this expects one permission per
				// request.
				if (grantResults != null && grantResults.Length != 0 && grantResults[0] == Permission.Granted)
				{
					callback?.Invoke(Permission.Granted);
				}
				else
				{
					// This is a denial that has not been asked about in this flow yet, and the
					// system suggests a rationale. The dialog's button asks again with the same
					// code, and callback is not invoked yet.
					if (!permissionRequested && activity.ShouldShowRequestPermissionRationale(requiredPermission))
					{
						DialogHelper.ShowOkAlertWithImage(activity, rationalContent, Resource.Drawable.dlg_globe, title, Text.Current.AlertOK, String.Empty, null,
						                                  btn => { activity.RequestPermissions(new string[]{requiredPermission}, needRequestCode); });
						return true;
					}
					// After a denial, false here is what Android reports when the user chose not
					// to be asked again. In that case, callback gets Denied whichever button is
					// pressed, and OK also opens the app settings screen.
					if (!activity.ShouldShowRequestPermissionRationale(requiredPermission))
					{
						DialogHelper.ShowOkAlertWithImage(activity, forbiddenRationalContent, Resource.Drawable.dlg_globe, title, Text.Current.PermissionGoToSettings, Text.Current.CancelButton, null, 
						                                  btn => {
						                                      callback?.Invoke(Permission.Denied);
						                                      if ( btn == ActionButtonEnum.Ok)
						                                      {
						                                          OpenAppSettingsActivity(activity);
						                                      }
						                                  });
					}
					else
					{
						callback?.Invoke(Permission.Denied);
					}
				}
			}
			return false;
		}

		public bool IsNetworkAvailable(Context context)
		{
			// ActiveNetworkInfo is null when there is no active network.
			NetworkInfo activeNetworkInfo = ((ConnectivityManager)context.GetSystemService("connectivity")).ActiveNetworkInfo;
			return activeNetworkInfo != null && activeNetworkInfo.IsConnected;
		}
	}
}
