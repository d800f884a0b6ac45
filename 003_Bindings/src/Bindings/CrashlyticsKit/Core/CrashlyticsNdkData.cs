// Binding of com.crashlytics.android.core.CrashlyticsNdkData (the NDK crash data a CrashlyticsNdkDataProvider hands over).
namespace Bindings.CrashlyticsKit.Core {
	[global::Android.Runtime.Register ("com/crashlytics/android/core/CrashlyticsNdkData", DoNotGenerateAcw=true)]
	public class CrashlyticsNdkData : global::Java.Lang.Object {
	}
}
