/*
 * When the instance ID token is refreshed, starts GcmRegistrationService, which fetches a fresh
 * token and resubscribes it to the topics, so refresh handling reuses the same registration path.
 */
using Android.App;
using Android.Content;
using Android.Gms.Iid;

namespace EvdeRen.Droid.Gsm
{
    [Service(Exported = false, Name = "com.torrovan.evderen.material.GcmInstanceIDListenerService")]
    [IntentFilter(actions: new[] { "com.google.android.gms.iid.InstanceID" })]
    class GcmInstanceIDListenerService : InstanceIDListenerService
    {
        //Refresh token.
        public override void OnTokenRefresh()
        {
            var intent = new Intent(this, typeof(GcmRegistrationService));
            StartService(intent);
        }
    }
}
