/*
 * Language state lives in statics: the static constructor registers the tables and calls Init with
 * the device default, and later Init calls replace Language, Current and CurrentCultureInfo
 * together. Requested ids are cut to their first segment and lowercased, and unknown ones become
 * English. Per-key properties call Get, which uses the calling member's name as its key.
 */
using System.Globalization;
using System.Runtime.CompilerServices;

namespace EvdeRen.Data
{
    // The app's texts: Text.Current holds the strings of the chosen language, one property per key
    // (Text.Keys.cs), read from that language's table (Text.<Lang>.cs); a key missing there falls back to English.
    public partial class Text
    {
        private const string DefaultLanguageId = "default";
        private const string FallbackLanguage = "en";

        /// <summary>
        /// Language id to key-to-text table. ResolveLanguage only returns ids present here, so the
        /// Tables[...] lookups in Init and GetLanguage find their entry.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> Tables;
        /// <summary>
        /// Display names keyed by the same ids as Tables.
        /// </summary>
        private static readonly Dictionary<string, string> LanguageNames = new Dictionary<string, string>
        {
            ["en"] = "English", ["ru"] = "Русский", ["es"] = "Español", ["de"] = "Deutsch", ["fr"] = "Français",
            ["it"] = "Italiano", ["pt"] = "Português", ["uk"] = "Українська",
        };

        private readonly Dictionary<string, string> _table;

        static Text()
        {
            Tables = new Dictionary<string, Dictionary<string, string>>
            {
                ["en"] = En, ["ru"] = Ru, ["es"] = Es, ["de"] = De, ["fr"] = Fr, ["it"] = It, ["pt"] = Pt, ["uk"] = Uk,
            };
            // Runs after Tables is filled, since Init reads it, so Current is set before any
            // caller can read it.
            Init(DefaultLanguageId, string.Empty);
        }

        protected Text(Dictionary<string, string> table)
        {
            _table = table;
        }

        public static TextResources Current { get; private set; }

        public static string Language { get; private set; }

        public static CultureInfo CurrentCultureInfo { get; private set; }

        public static NumberFormatInfo CurrentNumberFormat
        {
            get { return CurrentCultureInfo.NumberFormat; }
        }

        // language: "default" (or empty) follows the device; systemLanguage, when given, stands for the device's language.
        public static void Init(string language, string systemLanguage)
        {
            var isDefault = string.IsNullOrEmpty(language) || language == DefaultLanguageId;
            // An unknown systemLanguage name falls back to CultureInfo.CurrentCulture through
            // CreateCulture.
            var deviceCulture = string.IsNullOrEmpty(systemLanguage) ? CultureInfo.CurrentCulture : CreateCulture(systemLanguage, CultureInfo.CurrentCulture);
            var requested = isDefault ? deviceCulture.TwoLetterISOLanguageName : language;

            // For example, Init("default", "de-AT") requests "de", so Language is "de".
            // Init("default", "ja-JP") requests "ja", which has no table, so Language becomes
            // "en".
            Language = ResolveLanguage(requested);
            Current = new TextResources(Tables[Language]);
            // The device culture is kept only when following the device and its language matched,
            // so de-AT stays de-AT. Otherwise a specific culture is built from the language id,
            // with the invariant culture as fallback.
            CurrentCultureInfo = isDefault && deviceCulture.TwoLetterISOLanguageName == Language
                ? deviceCulture
                : CreateCulture(Language, CultureInfo.InvariantCulture);
        }

        // The texts of a language without switching to it (null or "default": the device's language).
        public static TextResources GetLanguage(string langId)
        {
            // The default here reads CurrentUICulture, whereas Init reads CurrentCulture.
            var requested = string.IsNullOrEmpty(langId) || langId == DefaultLanguageId
                ? CultureInfo.CurrentUICulture.TwoLetterISOLanguageName
                : langId;
            // Builds a fresh TextResources and leaves Current and Language untouched.
            return new TextResources(Tables[ResolveLanguage(requested)]);
        }

        public static string GetLanguageName(string langId)
        {
            string name;
            if (langId != null && LanguageNames.TryGetValue(langId, out name))
            {
                return name;
            }
            // A null or unlisted id gets the current language's "DefaultLanguage" text.
            return Current.Get("DefaultLanguage");
        }

        private static string ResolveLanguage(string language)
        {
            // "uk_UA" and "uk-UA" both give "uk"; "zh-Hans" gives "zh", which has no table, so the
            // result is "en". Null becomes "" and then "en".
            var id = (language ?? string.Empty).Split('-', '_')[0].ToLowerInvariant();
            return Tables.ContainsKey(id) ? id : FallbackLanguage;
        }

        private static CultureInfo CreateCulture(string name, CultureInfo fallback)
        {
            try
            {
                // Accepts neutral names such as "de" and returns a specific culture; unknown names
                // throw CultureNotFoundException, which yields the fallback.
                return CultureInfo.CreateSpecificCulture(name);
            }
            catch (CultureNotFoundException)
            {
                return fallback;
            }
        }

        /// <summary>
        /// A property Foo written as Foo =&gt; Get() passes "Foo" as the key.
        /// </summary>
        protected string Get([CallerMemberName] string key = null)
        {
            string value;
            // The chosen table is tried first, then English. If both lack the key, the key itself
            // is returned so that missing text shows its name.
            if (_table.TryGetValue(key, out value) || En.TryGetValue(key, out value))
            {
                return value;
            }
            return key;
        }
    }

    public sealed class TextResources : Text
    {
        /// <summary>
        /// Internal, so instances come from Text's own statics or other code in this assembly.
        /// </summary>
        internal TextResources(Dictionary<string, string> table) : base(table)
        {
        }

        // The "Language" caption; Text.Language is the current language's id.
        public new string Language => Get();
    }
}
