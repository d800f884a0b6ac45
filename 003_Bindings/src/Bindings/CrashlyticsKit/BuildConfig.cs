/*
 * Exposes a Java class's build constants to C# as const fields and wraps instances of that Java
 * class. The constants are C# literals, so reading them needs no JVM call; only class_ref and the
 * constructor touch JNI. The Java class reference is looked up through JNIEnv.FindClass and kept
 * in java_class_handle, which ThresholdClass and the constructor both use. The constructor does
 * one of three things: it keeps a handle already set, creates the Java peer of a managed subclass,
 * or calls the Java no-argument constructor through a cached method ID.
 */
using System;
using Android.Runtime;

namespace Bindings.CrashlyticsKit {
	// Metadata.xml XPath class reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']"
	[global::Android.Runtime.Register ("com/crashlytics/android/BuildConfig", DoNotGenerateAcw=true)]
	public sealed class BuildConfig : global::Java.Lang.Object {
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='APPLICATION_ID']"
		[Register ("APPLICATION_ID")]
		public const string ApplicationId = (string) "com.crashlytics.android";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='ARTIFACT_ID']"
		[Register ("ARTIFACT_ID")]
		public const string ArtifactId = (string) "crashlytics";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='BUILD_NUMBER']"
		[Register ("BUILD_NUMBER")]
		public const string BuildNumber = (string) "26";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='BUILD_TYPE']"
		[Register ("BUILD_TYPE")]
		public const string BuildType = (string) "release";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='DEBUG']"
		[Register ("DEBUG")]
		public const bool Debug = (bool) false;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='FLAVOR']"
		[Register ("FLAVOR")]
		public const string Flavor = (string) "";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='GOOGLE_PLAY_SDK_VERSION_STRING']"
		[Register ("GOOGLE_PLAY_SDK_VERSION_STRING")]
		public const string GooglePlaySdkVersionString = (string) "!SDK-VERSION-STRING!:com.crashlytics.sdk.android:crashlytics:2.9.4.26";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='GROUP']"
		[Register ("GROUP")]
		public const string Group = (string) "com.crashlytics.sdk.android";
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='VERSION_CODE']"
		[Register ("VERSION_CODE")]
		public const int VersionCode = (int) 1;
		// Metadata.xml XPath field reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/field[@name='VERSION_NAME']"
		[Register ("VERSION_NAME")]
		public const string VersionName = (string) "2.9.4";

		/// <summary>
		/// Filled by JNIEnv.FindClass through the ref parameter on first use; later reads of
		/// class_ref return the stored reference without another lookup. The new modifier hides the
		/// member of the same name in Java.Lang.Object.
		/// </summary>
		internal static new IntPtr java_class_handle;
		internal static new IntPtr class_ref {
			get {
				return JNIEnv.FindClass ("com/crashlytics/android/BuildConfig", ref java_class_handle);
			}
		}

		/// <summary>
		/// Together with ThresholdType, this tells the Java.Lang.Object base which Java class and
		/// managed type this wrapper stands for.
		/// </summary>
		protected override IntPtr ThresholdClass {
			get { return class_ref; }
		}

		protected override global::System.Type ThresholdType {
			get { return typeof (BuildConfig); }
		}

		/// <summary>
		/// Wraps an existing Java reference; transfer decides whether this wrapper takes ownership
		/// of that handle.
		/// </summary>
		internal BuildConfig (IntPtr javaReference, JniHandleOwnership transfer) : base (javaReference, transfer)
		{
		}

		/// <summary>
		/// Method ID of the Java ()V constructor, looked up on the first direct construction and
		/// reused after that.
		/// </summary>
		static IntPtr id_ctor;

		// Metadata.xml XPath constructor reference: path="/api/package[@name='com.crashlytics.android']/class[@name='BuildConfig']/constructor[@name='BuildConfig' and count(parameter)=0]"
		[Register (".ctor", "()V", "")]
		public BuildConfig () : base (IntPtr.Zero, JniHandleOwnership.DoNotTransfer)
		{
			// A non-zero handle means a Java object is already attached, so no second one is
			// created.
			if (Handle != IntPtr.Zero)
				return;

			// A managed subclass needs its own Java peer type, so the instance is created from
			// GetType() and the signature, not from this class's constructor ID.
			if (GetType () != typeof (BuildConfig)) {
				SetHandle (
						JNIEnv.StartCreateInstance (GetType (), "()V"),
						JniHandleOwnership.TransferLocalRef);
				JNIEnv.FinishCreateInstance (Handle, "()V");
				return;
			}

			// Only the first direct construction pays for GetMethodID.
			if (id_ctor == IntPtr.Zero)
				id_ctor = JNIEnv.GetMethodID (class_ref, "<init>", "()V");
			// StartCreateInstance allocates the object, and SetHandle takes over the returned
			// local reference. FinishCreateInstance then runs the Java constructor on that handle,
			// so the two calls must stay in this order.
			SetHandle (
					JNIEnv.StartCreateInstance (class_ref, id_ctor),
					JniHandleOwnership.TransferLocalRef);
			JNIEnv.FinishCreateInstance (Handle, class_ref, id_ctor);
		}
	}
}
