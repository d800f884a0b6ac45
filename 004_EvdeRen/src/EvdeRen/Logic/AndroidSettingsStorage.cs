/*
 * Stores typed settings as key/value pairs in one private Android shared-preferences file,
 * reopening that file on each call instead of caching a handle. Each setter opens an editor,
 * writes one key and commits synchronously before returning. Each getter reads one key and falls
 * back to a default when the key is absent. String arrays are stored as a single string joined
 * with a separator character and split again on read.
 */
using System;
using Android.App;
using Android.Content;
using CommonLogic.NET.Services.API;

namespace EvdeRen.Logic
{
    public class AndroidSettingsStorage : ISettingsStorage
    {
        /// <summary>
        /// Joins array elements for storage; an element that itself contains '#' comes back as two
        /// or more elements after GetStringArray.
        /// </summary>
        private const char separator = '#';

        /// <summary>
        /// Name of the one preferences file every accessor in this class reads and writes, so all
        /// keys share a single namespace.
        /// </summary>
        private const string SHARED_PREF = "SHARED_PREF";
        /// <summary>
        /// Built on each read from the platform build info, e.g. "Android " followed by the release
        /// string.
        /// </summary>
        public string OsVersion { get { return "Android " + Android.OS.Build.VERSION.Release; } }
        public string Model { get { return Android.OS.Build.Brand + " " + Android.OS.Build.Model; } }

        public void SetInt(string key, int value)
        {
            var editor = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).Edit();
            editor.PutInt(key, value);
            editor.Commit();
        }

        /// <summary>
        /// Returns 0 for a missing key, so a stored 0 and an absent key cannot be told apart.
        /// </summary>
        public int GetInt(string key)
        {
            return Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).GetInt(key, 0);
        }

        public void SetString(string key, string value)
        {
            var editor = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).Edit();
            editor.PutString(key, value);
            editor.Commit();
        }

        public string GetString(string key)
        {
            // Returns null when the key has never been written.
            return Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).GetString(key, null);
        }

        public void SetBool(string key, bool value)
        {
            var editor = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).Edit();
            editor.PutBoolean(key, value);
            editor.Commit();
        }

        public bool GetBool(string key)
        {
            // Returns false when the key is absent.
            return Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).GetBoolean(key, false);
        }

        public void SetLong(string key, long value)
        {
            var editor = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).Edit();
            editor.PutLong(key, value);
            editor.Commit();
        }

        public long GetLong(string key)
        {
            return Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).GetLong(key, 0);
        }

        public void SetStringArray(string key, string[] value)
        {
            var editor = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).Edit();
            // For example, {"a","b"} is stored as "a#b", and an empty array is stored as "".
            var keys = string.Join(separator.ToString(), value);
            editor.PutString(key, keys);
            editor.Commit();
        }

        public string[] GetStringArray(string key)
        {
            // A missing key reads as "", and splitting "" yields a one-element array holding "",
            // not an empty array.
            var value = Application.Context.GetSharedPreferences(SHARED_PREF, FileCreationMode.Private).GetString(key, "");
            return value.Split(separator);
        }
    }
}
