/*
 * Debug settings screen that shows license expiry dates and the device id and offers test actions.
 * The device id can be copied by long press. Buttons write fixed A/B test group values into
 * settings storage or create a sample bank-account category. The export button starts a dump
 * through the dump service. Progress and the finished export come back through the service's
 * ShowProgress, HideProgress and ExportToCSVCompleted events. These handlers are attached in
 * OnResume and detached in OnPause, and each posts its work to the UI thread; on completion the
 * exported string is handed to the mail sender.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using Data;
using EvdeRen.Data;

namespace Activities.SettingsScreen
{
    [Activity(Name = "com.torrovan.evderen.material.DebugActivity", Theme = "@style/ThemeLight",
              LaunchMode = Android.Content.PM.LaunchMode.SingleTask,
              ParentActivity = typeof (SettingsActivity),
              ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.SettingsActivity")]
    public class DebugActivity : CustomActivity
    {
        /// <summary>
        /// Settings key that button1, button2 and button3 overwrite with 0, 1 and 2; only the last
        /// tap's value remains stored.
        /// </summary>
        private const string ABC2017MarchTestValueKey = "ABC2017MarchTestValueKey"; 
        /// <summary>
        /// Settings key that the prepaid and postpaid buttons overwrite with 1 and 2.
        /// </summary>
        private const string ABTest2017AprilGroupValueKey = "ABTest2017AprilGroupValueKey"; 

        IDumpService dumpService;
        /// <summary>
        /// Set by OnShowProgress and passed to DialogHelper.DismissProgress by OnHideProgress; only
        /// the most recent dialog is referenced, so a second ShowProgress before a hide replaces
        /// the reference.
        /// </summary>
        Android.App.ProgressDialog _progressDialog;

        Button doneBtn;
        IMailSender mailSender;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Both services are resolved here because OnResume subscribes to dumpService and
            // OnExportToCSVCompleted uses mailSender, and both run after OnCreate.
            dumpService = IoCContainer.Container.Resolve<IDumpService>();
            mailSender = IoCContainer.Container.Resolve<IMailSender>();
            SetContentView(Resource.Layout.DebugActivity);

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            SupportActionBar.Title = "PRODUCTION";

            var premiumLabel =
                FindViewById<TextView>(Resource.Id.premiumExpirationText);
            var platinumLabel =
                FindViewById<TextView>(Resource.Id.platinumExpirationText);
            var deviceIdTextView = FindViewById<TextView>(Resource.Id.DeviceId);
            var postpaidTextView = FindViewById<TextView>(Resource.Id.PostPaidExpiration);

            var licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            premiumLabel.Text = " Premium License: " + licenseManager.ExpireDate.ToShortDateStringCultured();
            platinumLabel.Text = " Platinum License: " + licenseManager.PlatinumExpirationDate.ToShortDateStringCultured();
            // A null DeviceUid is shown as empty text, so the long-press copy below then puts an
            // empty string on the clipboard.
            deviceIdTextView.Text = IoCContainer.Container.Resolve<ISettingsService>().DeviceUid ?? "";
            deviceIdTextView.LongClickable = true;
            deviceIdTextView.LongClick += (sender, e) =>
            {
                var val = deviceIdTextView.Text;
                var clipboard = (ClipboardManager)GetSystemService(Android.Content.Context.ClipboardService);
                var clip = ClipData.NewPlainText("DeviceUid", val);
                // Replaces the current clipboard content with the id text under the label
                // "DeviceUid".
                clipboard.PrimaryClip = clip;
            };

            doneBtn = FindViewById<Button>(Resource.Id.doneBtn);
            doneBtn.Text = Text.Current.Export;
            doneBtn.Click += (sender, e) =>
            {
                // The returned task is not awaited; progress and the export result come back only
                // through the handlers attached in OnResume.
                dumpService.GetDumpAsync();
            };

            var settingsStorage = IoCContainer.Container.Resolve<ISettingsStorage>();
            var btn1 = FindViewById<Button>(Resource.Id.button1);
            btn1.Click += (sender, e) =>
            {
                settingsStorage.SetInt(ABC2017MarchTestValueKey, 0);
                Toast.MakeText(this, "Установлена стандартная группа А", ToastLength.Long).Show();
            };

            var btn2 = FindViewById<Button>(Resource.Id.button2);
            btn2.Click += (sender, e) =>
            {
                settingsStorage.SetInt(ABC2017MarchTestValueKey, 1);
                Toast.MakeText(this, "Установлена 3летняя группа B", ToastLength.Long).Show();
            };

			var btn3 = FindViewById<Button>(Resource.Id.button3);
			btn3.Click += (sender, e) =>
			{
                settingsStorage.SetInt(ABC2017MarchTestValueKey, 2);
				Toast.MakeText(this, "Установлена карусельная группа C", ToastLength.Long).Show();
			};

            // These buttons reuse the prepaid and postpaid layout ids, but their labels are
            // replaced here and they only write group values 1 and 2.
            var btn4 = FindViewById<Button>(Resource.Id.prepaid);
            btn4.Text = "OneMonth";
            btn4.Click += (sender, e) =>
            {
                settingsStorage.SetInt(ABTest2017AprilGroupValueKey, 1);
                Toast.MakeText(this, "Установлена апрельная стандартная группа", ToastLength.Long).Show();
            };

            var btn5 = FindViewById<Button>(Resource.Id.postpaid);
            btn5.Text = "ThreeMonth";
            btn5.Click += (sender, e) =>
            {
                settingsStorage.SetInt(ABTest2017AprilGroupValueKey, 2);
                Toast.MakeText(this, "Установлена апрельная 3 месяца группа", ToastLength.Long).Show();
            };

			var categoryController = IoCContainer.Container.Resolve<ICategoryUiController>();
			var btn6 = FindViewById<Button>(Resource.Id.five);
			btn6.Click += (sender, e) =>
			{
				// Each tap calls Create again with the same literal arguments, so repeated taps
				// ask for another RealBankAccount category every time.
				categoryController.Create(CategoryType.RealBankAccount, "RealBankAccount", "Bank", "USD", "0.00", false, true, null);
			};
        }

        protected override void OnPause()
        {
            // Detaching here mirrors the attachment in OnResume, so a paused screen gets no dump
            // callbacks and handlers do not pile up across resume cycles.
            dumpService.ExportToCSVCompleted -= OnExportToCSVCompleted;
            dumpService.ShowProgress -= OnShowProgress;
            dumpService.HideProgress -= OnHideProgress;
            base.OnPause();

            
        }

        protected override void OnResume()
        {
            base.OnResume();

            dumpService.ExportToCSVCompleted += OnExportToCSVCompleted;
            dumpService.ShowProgress += OnShowProgress;
            dumpService.HideProgress += OnHideProgress;
        }

        private void OnHideProgress()
        {
            // Dialog work is posted with RunOnUiThread so it runs on the UI thread whichever
            // thread raised the event.
            RunOnUiThread(() => { DialogHelper.DismissProgress(_progressDialog); });
        }

        private void OnShowProgress(string obj)
        {
            RunOnUiThread(() =>
            {
                _progressDialog = DialogHelper.ShowProgress(this, obj, false);
            });
        }

        private void OnExportToCSVCompleted(string obj)
        {
            // The exported string is passed as the third argument to Send, together with this
            // activity.
            RunOnUiThread(() => { mailSender.Send("dump", "dump", obj, "sync@support.example", this); });
        }

    }
}
