/*
 * Registers the GCM library's receiver for c2dm RECEIVE broadcasts in the app's category,
 * accepting them only from senders holding the SEND permission; all handling is inherited from
 * GcmReceiver.
 */
using Android.App;
using Android.Content;
using Android.Gms.Gcm;

namespace EvdeRen.Droid.Gcm
{
    [BroadcastReceiver(
		Label = "PushGcmReceiver", 
		Name = "com.torrovan.evderen.material.PushGcmReceiver",
		Exported = true, 
		Permission = "com.google.android.c2dm.permission.SEND", 
        Enabled = true)]
    [IntentFilter(new[] { "com.google.android.c2dm.intent.RECEIVE" },
        Categories = new[] { "com.torrovan.evderen.material.gcm" })]
    public class PushGcmReceiver : GcmReceiver
    {
    }
}
