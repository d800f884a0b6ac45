/*
 * Lets C# read a Java PinningInfoProvider's keystore password, keystore input stream and array of
 * pin strings, and lets Java call GetPins back on a managed implementation. Calls from C# go
 * through the invoker, which validates the handle at construction, caches each JNI method ID on
 * first use and converts the Java results into string, Stream and string[]. The reverse path runs
 * through GetGetPinsHandler, which the GetPins Register attribute names, and n_GetPins, which
 * receives the Java object and returns a new Java array.
 */
using System;
using System.Text;

using Android.Runtime;

namespace Bindings.CrashlyticsKit.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='PinningInfoProvider']"
	[Register ("com/crashlytics/android/core/PinningInfoProvider", "", "Bindings.CrashlyticsKit.Core.IPinningInfoProviderInvoker")]
	public partial interface IPinningInfoProvider : IJavaObject, IDisposable
	{

		string KeyStorePassword {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='PinningInfoProvider']/method[@name='getKeyStorePassword' and count(parameter)=0]"
			[Register ("getKeyStorePassword", "()Ljava/lang/String;", "GetGetKeyStorePasswordHandler:Bindings.CrashlyticsKit.Core.IPinningInfoProviderInvoker, CrashlyticsKit")] get;
		}
		System.IO.Stream KeyStoreStream {
			// Metadata.xml XPath method reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='PinningInfoProvider']/method[@name='getKeyStoreStream' and count(parameter)=0]"
			[Register ("getKeyStoreStream", "()Ljava/io/InputStream;", "GetGetKeyStoreStreamHandler:Bindings.CrashlyticsKit.Core.IPinningInfoProviderInvoker, CrashlyticsKit")] get;
		}

		// Metadata.xml XPath method reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='PinningInfoProvider']/method[@name='getPins' and count(parameter)=0]"
		[Register ("getPins", "()[Ljava/lang/String;", "GetGetPinsHandler:Bindings.CrashlyticsKit.Core.IPinningInfoProviderInvoker, CrashlyticsKit")]
		string[] GetPins ();

	}

	[global::Android.Runtime.Register ("com/crashlytics/android/core/PinningInfoProvider", DoNotGenerateAcw=true)]
	internal class IPinningInfoProviderInvoker : Java.Lang.Object, IPinningInfoProvider {

		static IntPtr java_class_ref = JNIEnv.FindClass ("com/crashlytics/android/core/PinningInfoProvider");

		IntPtr class_ref;

		public static IPinningInfoProvider GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<IPinningInfoProvider> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.crashlytics.android.core.PinningInfoProvider"));
			return handle;
		}

		IntPtr id_getKeyStorePassword;
		public string KeyStorePassword {
			get {
				if (id_getKeyStorePassword == IntPtr.Zero)
					id_getKeyStorePassword = JNIEnv.GetMethodID (class_ref, "getKeyStorePassword", "()Ljava/lang/String;");
				// GetString takes over the returned local reference and turns the java.lang.String
				// into a C# string.
				return JNIEnv.GetString (JNIEnv.CallObjectMethod (Handle, id_getKeyStorePassword), JniHandleOwnership.TransferLocalRef);
			}
		}

		IntPtr id_getKeyStoreStream;
		public System.IO.Stream KeyStoreStream {
			get {
				if (id_getKeyStoreStream == IntPtr.Zero)
					id_getKeyStoreStream = JNIEnv.GetMethodID (class_ref, "getKeyStoreStream", "()Ljava/io/InputStream;");

				IntPtr __ret = JNIEnv.CallObjectMethod (Handle, id_getKeyStoreStream);
				// A null Java stream becomes a null Stream instead of a wrapper around a zero
				// handle; otherwise InputStreamInvoker takes ownership of the local reference.
				if (__ret == IntPtr.Zero)
					return null;
				return new Android.Runtime.InputStreamInvoker (__ret, JniHandleOwnership.TransferLocalRef);
			}
		}


		IntPtr id_getPins;
		static Delegate cb_getPins;
#pragma warning disable 0169
		/// <summary>
		/// Creates the JNI callback delegate once and keeps it in cb_getPins, so every later lookup
		/// returns the same delegate.
		/// </summary>
		static Delegate GetGetPinsHandler ()
		{
			if (cb_getPins == null)
				cb_getPins = JNINativeWrapper.CreateDelegate ((Func<IntPtr, IntPtr, IntPtr>) n_GetPins);
			return cb_getPins;
		}

		static IntPtr n_GetPins (IntPtr jnienv, IntPtr native__this)
		{
			// DoNotTransfer leaves the reference owned by Java, since the caller's handle is only
			// borrowed for this call.
			Bindings.CrashlyticsKit.Core.IPinningInfoProvider __this = global::Java.Lang.Object.GetObject<Bindings.CrashlyticsKit.Core.IPinningInfoProvider> (jnienv, native__this, JniHandleOwnership.DoNotTransfer);
			// The managed string[] is copied into a new Java array whose handle goes back to the
			// Java caller.
			return JNIEnv.NewArray (__this.GetPins ());
		}
#pragma warning restore 0169

		public string[] GetPins ()
		{
			if (id_getPins == IntPtr.Zero)
				id_getPins = JNIEnv.GetMethodID (class_ref, "getPins", "()[Ljava/lang/String;");
			// GetArray takes the local reference and converts each java.lang.String element,
			// yielding a string[].
			return (string[]) JNIEnv.GetArray (JNIEnv.CallObjectMethod (Handle, id_getPins), JniHandleOwnership.TransferLocalRef, typeof (global::Java.Lang.String));
		}

		public IPinningInfoProviderInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

	}
}
