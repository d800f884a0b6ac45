/*
 * Registers three Java package prefixes with TypeManager, each paired with a delegate that turns a
 * Java class name from that package into a managed Type. Until RegisterPackages runs, TypeManager
 * has no lookups for these packages. Each lookup builds its package's table on first call and
 * keeps it in a static field. Table entries have the form javaName:managedName. Lookup passes the
 * table and the requested name to TypeManager.LookupTypeMapping and loads the managed name it gets
 * back with Type.GetType.
 */
using System;
using Java.Interop;

namespace Java.Interop {
	class __TypeRegistrations {

		/// <summary>
		/// These three tables stay null until their package's lookup is first called; each is then
		/// filled once and reused.
		/// </summary>
		static string[] package_com_crashlytics_android_mappings;

		static string[] package_com_crashlytics_android_beta_mappings;

		static string[] package_com_crashlytics_android_core_mappings;

		public static void RegisterPackages ()
		{
			// The two arrays are matched by position: the first prefix uses the first converter,
			// and so on. Reordering one array without the other would send names to the wrong
			// table.
			TypeManager.RegisterPackages (
					new string[]{
						"com/crashlytics/android",
						"com/crashlytics/android/beta",
						"com/crashlytics/android/core"
					},
					new Converter<string, Type>[]{
						new Converter <string, Type> (lookup_com_crashlytics_android_package),
						new Converter <string, Type> (lookup_com_crashlytics_android_beta_package),
						new Converter <string, Type> (lookup_com_crashlytics_android_core_package)
					}
				);
		}

		/// <summary>
		/// Returns null when the name has no entry in the table. Otherwise Type.GetType resolves
		/// the managed name, and that call also yields null if the type cannot be loaded.
		/// </summary>
		static Type Lookup (string[] mappings, string javaType)
		{
			var managedType = TypeManager.LookupTypeMapping (mappings, javaType);
			if (managedType == null)
				return null;
			return Type.GetType (managedType);
		}

		static Type lookup_com_crashlytics_android_package (string klass)
		{
			// For example, a request for com/crashlytics/android/BuildConfig is matched against
			// the first entry, whose managed side is Bindings.CrashlyticsKit.BuildConfig.
			if (package_com_crashlytics_android_mappings == null)
				package_com_crashlytics_android_mappings = new string[]{
					"com/crashlytics/android/BuildConfig:Bindings.CrashlyticsKit.BuildConfig",
					"com/crashlytics/android/Crashlytics:Bindings.CrashlyticsKit.Crashlytics",
					"com/crashlytics/android/Crashlytics$Builder:Bindings.CrashlyticsKit.Crashlytics/Builder",
					"com/crashlytics/android/CrashlyticsInitProvider:Bindings.CrashlyticsKit.CrashlyticsInitProvider",
				};

			return Lookup (package_com_crashlytics_android_mappings, klass);
		}

		static Type lookup_com_crashlytics_android_beta_package (string klass)
		{
			// Same lazy pattern as above, for the beta package.
			if (package_com_crashlytics_android_beta_mappings == null)
				package_com_crashlytics_android_beta_mappings = new string[]{
					"com/crashlytics/android/beta/Beta:Bindings.CrashlyticsKit.Beta.CrashlyticsBeta",
					"com/crashlytics/android/beta/BuildConfig:Bindings.CrashlyticsKit.Beta.BuildConfig",
				};

			return Lookup (package_com_crashlytics_android_beta_mappings, klass);
		}

		static Type lookup_com_crashlytics_android_core_package (string klass)
		{
			// Same lazy pattern again, for the core package; its nested Java classes appear with $
			// in the Java name.
			if (package_com_crashlytics_android_core_mappings == null)
				package_com_crashlytics_android_core_mappings = new string[]{
					"com/crashlytics/android/core/BuildConfig:Bindings.CrashlyticsKit.Core.BuildConfig",
					"com/crashlytics/android/core/CrashlyticsCore:Bindings.CrashlyticsKit.Core.CrashlyticsCore",
					"com/crashlytics/android/core/CrashlyticsCore$Builder:Bindings.CrashlyticsKit.Core.CrashlyticsCore/Builder",
					"com/crashlytics/android/core/CrashlyticsCore$CrashMarkerCheck:Bindings.CrashlyticsKit.Core.CrashlyticsCore/CrashMarkerCheck",
					"com/crashlytics/android/core/CrashlyticsCore$NoOpListener:Bindings.CrashlyticsKit.Core.CrashlyticsCore/NoOpListener",
					"com/crashlytics/android/core/CrashlyticsFileMarker:Bindings.CrashlyticsKit.Core.CrashlyticsFileMarker",
					"com/crashlytics/android/core/CrashlyticsNdkData:Bindings.CrashlyticsKit.Core.CrashlyticsNdkData",
					"com/crashlytics/android/core/CrashTest:Bindings.CrashlyticsKit.Core.CrashTest",
					"com/crashlytics/android/core/UserMetaData:Bindings.CrashlyticsKit.Core.UserMetaData",
				};

			return Lookup (package_com_crashlytics_android_core_mappings, klass);
		}
	}
}
