/*
 * Drives sign-up, sign-in and licence verification through the app's own AuthController and
 * LicenseManager against the server started by the shared "Server" collection fixture. Each
 * asynchronous call finishes through a callback, and ServerFixture.Wait turns that callback into
 * an awaitable result. Two Device instances share only the server, so anything one device stores
 * at sign-up can reach the other only by way of the server.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using EvdeRen.Logic;
using EvdeRen.Logic.Authorization;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Serialization;
using Proto;
using Xunit;

namespace EvdeRen.Tests.Server
{
    // Sign-in and the licence check as the app runs them: AuthController and LicenseManager against the server replacement.
    [Collection("Server")]
    public class AccountJobsTests
    {
        /// <summary>
        /// Keeps every setting in one dictionary whatever its type. A missing key yields 0, null,
        /// false or an empty array. Reading a key with a different getter than the one that set it
        /// throws InvalidCastException on the cast.
        /// </summary>
        private sealed class MemoryStorage : ISettingsStorage
        {
            private readonly Dictionary<string, object> values = new Dictionary<string, object>();
            public string OsVersion => "test";
            public string Model => "test";
            public void SetInt(string key, int value) => values[key] = value;
            public int GetInt(string key) => values.TryGetValue(key, out var v) ? (int)v : 0;
            public void SetString(string key, string value) => values[key] = value;
            public string GetString(string key) => values.TryGetValue(key, out var v) ? (string)v : null;
            public void SetBool(string key, bool value) => values[key] = value;
            public bool GetBool(string key) => values.TryGetValue(key, out var v) && (bool)v;
            public void SetStringArray(string key, string[] value) => values[key] = value;
            public string[] GetStringArray(string key) => values.TryGetValue(key, out var v) ? (string[])v : new string[0];
            public void SetLong(string key, long value) => values[key] = value;
            public long GetLong(string key) => values.TryGetValue(key, out var v) ? (long)v : 0;
        }

        private sealed class Device
        {
            public readonly SettingsService Settings;
            public readonly LicenseManager Licence;
            public readonly AuthController Auth;

            /// <summary>
            /// Each device gets its own storage, shared by the licence repository and the settings
            /// service, so a fresh Device starts signed out and unlicensed.
            /// </summary>
            public Device()
            {
                var storage = new MemoryStorage();
                Settings = new SettingsService(storage);
                Licence = new LicenseManager(new LicenseRepository(storage), new CryptService(), Settings, new JsonSerializer());
                Auth = new AuthController(Settings, Licence, new AndroidProfilesStorage(), null, null);
            }
        }

        [Fact]
        public async Task SignUpThenSignInOnAnotherDevice_KeepsTheSessionAndStaysUnlicensed()
        {
            var phone = new Device();
            // The leading space in the address is deliberate: the next assertion expects the
            // stored sync email to come back trimmed.
            var signUp = await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => phone.Auth.RegisterAndroid(" vera@example.com", "secret", e => done(e)));
            Assert.True(ResponseValidator.IsValid(signUp));
            Assert.Equal("vera@example.com", phone.Settings.EmailForSync);
            Assert.Equal(signUp.Response.SessionKey, phone.Settings.SessionKeyForSync);

            var tablet = new Device();
            var signIn = await ServerFixture.Wait<LoginAndroidCompletedEventArgs>(done => tablet.Auth.LoginAndroid("vera@example.com", "secret", done));
            Assert.True(ResponseValidator.IsValid(signIn));
            Assert.Equal(signIn.Response.SessionKey, tablet.Settings.SessionKeyForSync);
            // Signing in alone grants no licence.
            Assert.False(tablet.Licence.HasLicense);

            // This address differs from the first only in case, so the EmailExists result shows
            // the server compares emails without regard to case.
            var again = await ServerFixture.Wait<RegisterAndroidCompletedEventArgs>(done => tablet.Auth.RegisterAndroid("Vera@example.com", "other", e => done(e)));
            Assert.Equal(Result.EmailExists, again.Result);
        }

        [Fact]
        public async Task LicenceVerification_IsRefused()
        {
            var device = new Device();
            // A device that was never licensed is expected to be refused with LicenseNotFound and
            // to stay unlicensed afterwards.
            var e = await ServerFixture.Wait<VerifyCompletedEventArgs>(done => device.Licence.VerifyAsync(done));
            Assert.Equal(Result.LicenseNotFound, e.Result);
            Assert.False(device.Licence.HasLicense);
        }
    }
}
