/*
 * Developer console screen that lists diagnostic facts in one text view: app version, device id,
 * sync profile, language, and the premium and platinum license states with their expiry dates.
 * Everything is read once in OnCreate from the settings service and the license manager, so the
 * text does not refresh while the screen stays open.
 */
using System.Text;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(Name = "com.torrovan.evderen.material.DeveloperActivity", Theme = "@style/ThemeLight", LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(SettingsActivity), ScreenOrientation = ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.SettingsActivity")]
    public class DeveloperActivity : CustomActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.developer);

            SetSupportActionBar(FindViewById<Toolbar>(Resource.Id.toolbar));
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = "Developer Console";

            var settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            var licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            // Each fact takes one line; the expiry dates use the culture-aware short date format.
            var info = new StringBuilder()
                .AppendLine($"Version: {AppVersion.GetVersionName()}")
                .AppendLine($"Device: {settingsService.DeviceUid}")
                .AppendLine($"Profile: {settingsService.EmailForSync}")
                .AppendLine($"Language: {settingsService.ApplicationLanguage}")
                .AppendLine($"Premium: {licenseManager.HasLicense} ({licenseManager.ExpireDate.ToShortDateStringCultured()})")
                .AppendLine($"Platinum: {licenseManager.HasPlatinumLicense} ({licenseManager.PlatinumExpirationDate.ToShortDateStringCultured()})");
            FindViewById<TextView>(Resource.Id.developer_info).Text = info.ToString();
        }
    }
}
