/*
 * Exposes a Java CrashlyticsNdkDataProvider to C# as a read-only CrashlyticsNdkData property. The
 * invoker wraps a Java handle and rejects handles of other types when constructed. On each
 * property read it calls getCrashlyticsNdkData through JNI and wraps the returned Java object as a
 * managed CrashlyticsNdkData.
 */
using System;

using Android.Runtime;

namespace Bindings.CrashlyticsKit.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='CrashlyticsNdkDataProvider']"
	[Register ("com/crashlytics/android/core/CrashlyticsNdkDataProvider", "", "Bindings.CrashlyticsKit.Core.ICrashlyticsNdkDataProviderInvoker")]
	public partial interface ICrashlyticsNdkDataProvider : IJavaObject, IDisposable
	{

		CrashlyticsNdkData CrashlyticsNdkData {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='CrashlyticsNdkDataProvider']/method[@name='getCrashlyticsNdkData' and count(parameter)=0]"
			[Register ("getCrashlyticsNdkData", "()Lcom/crashlytics/android/core/CrashlyticsNdkData;", "GetGetCrashlyticsNdkDataHandler:Bindings.CrashlyticsKit.Core.ICrashlyticsNdkDataProviderInvoker, CrashlyticsKit")] get;
		}

	}

	[global::Android.Runtime.Register ("com/crashlytics/android/core/CrashlyticsNdkDataProvider", DoNotGenerateAcw=true)]
	internal class ICrashlyticsNdkDataProviderInvoker : Java.Lang.Object, ICrashlyticsNdkDataProvider {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/crashlytics/android/core/CrashlyticsNdkDataProvider");

		IntPtr class_ref;

		public static ICrashlyticsNdkDataProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<ICrashlyticsNdkDataProvider> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.crashlytics.android.core.CrashlyticsNdkDataProvider"));
			return handle;
		}

		/// <summary>
		/// Method ID for getCrashlyticsNdkData, left zero until the first property read.
		/// </summary>
		IntPtr id_getCrashlyticsNdkData;
		public CrashlyticsNdkData CrashlyticsNdkData {
			get {
				if (id_getCrashlyticsNdkData == IntPtr.Zero)
					id_getCrashlyticsNdkData = JNIEnv.GetMethodID (class_ref, "getCrashlyticsNdkData", "()Lcom/crashlytics/android/core/CrashlyticsNdkData;");
				// TransferLocalRef hands the returned local reference to the wrapper, so none
				// stays behind; every read makes a fresh Java call, and only the method ID is
				// cached.
				return global::Java.Lang.Object.GetObject<Bindings.CrashlyticsKit.Core.CrashlyticsNdkData> (JNIEnv.CallObjectMethod (Handle, id_getCrashlyticsNdkData), JniHandleOwnership.TransferLocalRef);
			}
		}


		/// <summary>
		/// class_ref holds the object's runtime class as a global reference, since the local one is
		/// deleted at once and later method ID lookups use it.
		/// </summary>
		public ICrashlyticsNdkDataProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

	}
}
