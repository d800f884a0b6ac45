// Binding of com.crashlytics.android.core.CrashlyticsNdkData (the NDK crash data a CrashlyticsNdkDataProvider hands over).
using System;
using Android.Runtime;

namespace Bindings.CrashlyticsKit.Core {
	[global::Android.Runtime.Register ("com/crashlytics/android/core/CrashlyticsNdkData", DoNotGenerateAcw=true)]
	public class CrashlyticsNdkData : global::Java.Lang.Object {

		internal static IntPtr java_class_handle;
		internal static IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/crashlytics/android/core/CrashlyticsNdkData", ref java_class_handle);
			}
		}

		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (CrashlyticsNdkData); }
		}

		protected CrashlyticsNdkData (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}
	}
}
