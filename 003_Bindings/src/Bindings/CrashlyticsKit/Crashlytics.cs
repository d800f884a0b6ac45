// Binding of com.crashlytics.android.Crashlytics as the app calls it (FabricLogger): crash reports are accepted; nothing leaves the phone.
using System;
using Android.Runtime;

namespace Bindings.CrashlyticsKit {
	[global::Android.Runtime.Register ("com/crashlytics/android/Crashlytics", DoNotGenerateAcw=true)]
	public sealed class Crashlytics : global::Java.Lang.Object {

		static readonly Crashlytics instance = new Crashlytics ();

		Crashlytics ()
		{
		}

		public static Crashlytics Instance {
			get { return instance; }
		}

		public void RecordException (Exception exception)
		{
		}
	}
}
