/*
 * An intent service that obtains a GCM instance ID token and subscribes it to each topic in
 * Topics, which holds only the global topic. Fetching the token, sending it to the server and
 * subscribing run in that order under a lock on a per-instance object, all inside a try block.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Gcm;
using Android.Gms.Iid;

namespace EvdeRen.Droid.Gsm
{
	[Service(Exported = false, Name = "com.torrovan.evderen.material.GcmRegistrationService")]
	class GcmRegistrationService : IntentService
	{
		static readonly string[] Topics = { "global" };
		const string Tag = "GcmRegistrationService";

		object lockObject = new object();

		public GcmRegistrationService() : base("GcmRegistrationService")
		{
			Console.WriteLine(Tag);
		}

		protected override void OnHandleIntent(Intent intent)
		{
			try
			{
				lock (lockObject)
				{
					var instanceID = InstanceID.GetInstance(this);
					var token = instanceID.GetToken(
						"YOUR_GCM_SENDER_ID",
                        GoogleCloudMessaging.InstanceIdScope,
                        null);

					SendRegistrationToAppServer(token);
					SubscribeToTopics(token, Topics);

				}
			}
			catch (Exception)
			{
			}
		}
		
		void SendRegistrationToAppServer(string token)
		{
		}

		void SubscribeToTopics(string token, string[] topics)
		{
		    foreach (var topic in topics)
		    {
		        var pubSub = GcmPubSub.GetInstance(this);
		        // Each topic name is prefixed with /topics/, so the global topic becomes
		        // /topics/global.
		        pubSub.Subscribe(token, $"/topics/{topic}", null);
		    }
		}
	}
    
}
