/*
 * Lets C# code call a Java CrashlyticsListener object through JNI. The interface carries the Java
 * name and method signature in its Register attributes. The invoker class wraps a Java handle,
 * checks its type once when constructed, and forwards each call to the Java method by a cached
 * method ID.
 */
using System;

using Android.Runtime;

namespace Bindings.CrashlyticsKit.Core
{
	// Metadata.xml XPath interface reference: path="/api/package[@name='com.crashlytics.android.core']/interface[@name='CrashlyticsListener']"
	[Register ("com/crashlytics/android/core/CrashlyticsListener", "", "Bindings.CrashlyticsKit.Core.ICrashlyticsListenerInvoker")]
	public partial interface ICrashlyticsListener : IJavaObject, IDisposable
	{

		[Register ("crashlyticsDidDetectCrashDuringPreviousExecution", "()V", "GetCrashlyticsDidDetectCrashDuringPreviousExecutionHandler:Bindings.CrashlyticsKit.Core.ICrashlyticsListenerInvoker, CrashlyticsKit")]
		void CrashlyticsDidDetectCrashDuringPreviousExecution ();

	}

	[global::Android.Runtime.Register ("com/crashlytics/android/core/CrashlyticsListener", DoNotGenerateAcw=true)]
	internal class ICrashlyticsListenerInvoker : Java.Lang.Object, ICrashlyticsListener {

		/// <summary>
		/// Looked up once when the type is first used; Validate tests every incoming handle against
		/// this class.
		/// </summary>
		static IntPtr java_class_ref = JNIEnv.FindClass ("com/crashlytics/android/core/CrashlyticsListener");

		IntPtr class_ref;

		public static ICrashlyticsListener GetObject (IntPtr handle, JniHandleOwnership transfer)
		{
			return Java.Lang.Object.GetObject<ICrashlyticsListener> (handle, transfer);
		}

		static IntPtr Validate (IntPtr handle)
		{
			if (!JNIEnv.IsInstanceOf (handle, java_class_ref))
				throw new InvalidCastException (string.Format ("Unable to convert instance of type '{0}' to type '{1}'.",
						JNIEnv.GetClassNameFromInstance (handle), "com.crashlytics.android.core.CrashlyticsListener"));
			return handle;
		}

		IntPtr id_crashlyticsDidDetectCrashDuringPreviousExecution;

		/// <summary>
		/// Validate runs before the base constructor, so a handle whose object does not implement
		/// the Java interface throws InvalidCastException and is never wrapped. The object's
		/// runtime class is kept as a global reference, because the local one is deleted before
		/// returning.
		/// </summary>
		public ICrashlyticsListenerInvoker (IntPtr handle, JniHandleOwnership transfer) : base (Validate (handle), transfer)
		{
			IntPtr lref = JNIEnv.GetObjectClass (Handle);
			class_ref = JNIEnv.NewGlobalRef (lref);
			JNIEnv.DeleteLocalRef (lref);
		}

		public void CrashlyticsDidDetectCrashDuringPreviousExecution ()
		{
			// Zero means not yet looked up; the ID is fetched from class_ref on the first call and
			// reused afterwards.
			if (id_crashlyticsDidDetectCrashDuringPreviousExecution == IntPtr.Zero)
				id_crashlyticsDidDetectCrashDuringPreviousExecution = JNIEnv.GetMethodID (class_ref, "crashlyticsDidDetectCrashDuringPreviousExecution", "()V");
			JNIEnv.CallVoidMethod (Handle, id_crashlyticsDidDetectCrashDuringPreviousExecution);
		}
	}
}
