using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using EvdeRen.Logic;
using Xunit;

namespace EvdeRen.Tests.Android
{
    // The stand-in device is one static phone: tests that use it share this collection so they don't run at once.
    [CollectionDefinition("Android device", DisableParallelization = true)]
    public class AndroidDeviceCollection
    {
    }

    [Collection("Android device")]
    public class HostTests
    {
        class PickActivity : Activity
        {
            protected override void OnCreate(Bundle savedInstanceState)
            {
                var data = new Intent();
                data.PutExtra("picked", Intent.GetStringExtra("offer") + "!");
                SetResult(Result.Ok, data);
                Finish();
            }
        }

        class AskActivity : Activity
        {
            public string Got;

            protected override void OnCreate(Bundle savedInstanceState)
            {
                StartActivityForResult(new Intent(this, typeof(PickActivity)).PutExtra("offer", "cash"), 7);
            }

            protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
            {
                Got = $"{requestCode} {resultCode} {data?.GetStringExtra("picked")}";
            }
        }

        [Fact]
        public void ActivityStartedForResult_DeliversItsResultToTheCaller()
        {
            Device.Reset();
            Application.Context.StartActivity(typeof(AskActivity));
            Device.Drain();

            var asker = Assert.IsType<AskActivity>(Device.CurrentActivity);
            Assert.Equal("7 Ok cash!", asker.Got);
            Assert.Single(Device.Activities);
        }

        [Fact]
        public void Preferences_SurviveANewDeviceInstance()
        {
            var dir = Path.Combine(Path.GetTempPath(), "evderen-prefs-" + Guid.NewGuid().ToString("N"));
            try
            {
                Device.Reset();
                Device.DataDir = dir;
                var storage = new AndroidSettingsStorage();
                storage.SetString("currency", "TRY");
                storage.SetLong("last_sync", 1234567890123L);
                storage.SetBool("passcode", true);

                Device.Reset();
                Device.DataDir = dir;
                var again = new AndroidSettingsStorage();
                Assert.Equal("TRY", again.GetString("currency"));
                Assert.Equal(1234567890123L, again.GetLong("last_sync"));
                Assert.True(again.GetBool("passcode"));
            }
            finally
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }
    }
}
