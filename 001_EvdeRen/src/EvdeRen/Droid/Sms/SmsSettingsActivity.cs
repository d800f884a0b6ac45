/*
 * A settings screen that lists the user's SMS bank linkings through SmsSettingsAdapter. On
 * creation it inflates the layout, wires the floating button to the add wizard and asks for the
 * ReadSms permission, closing the screen if that is denied. Results from the add wizard (5001) and
 * the edit screen (5002) come back through OnActivityResult. It creates or updates the linking
 * through the bank and linking services, then refreshes that row in the adapter. The tutorial card
 * is shown only while the list holds nothing but the adapter's trailing empty row.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Sms;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.Sms;
using Android.Content.PM;
using AndroidX.AppCompat.App;
using Google.Android.Material.FloatingActionButton;

namespace EvdeRen.Droid.Sms
{
    [Activity(LaunchMode = LaunchMode.SingleTop,
        ScreenOrientation = ScreenOrientation.Portrait,
        ParentActivity = typeof (SettingsActivity),
        Name = "com.torrovan.evderen.material.SmsSettingsActivity",
        Theme = "@style/ThemeLight")]
    [MetaData("android.support.PARENT_ACTIVITY",
        Value = "com.torrovan.evderen.material.SettingsActivity")]
    public class SmsSettingsActivity : CustomActivity
    {
        private const string Tag = nameof(SmsSettingsActivity);
        private RecyclerView _recyclerView;
        private SmsSettingsAdapter _adapter;
        private ILinkingService _linkingService;

        private AndroidX.CardView.Widget.CardView _tutorialCardView;

        private IAndroidUtils androidUtils;
        /// <summary>
        /// Reset in InitActivity, then replaced by HandleRequestPermissionResult's return value on
        /// every permission result.
        /// </summary>
        private bool smsPermissionRequested;
        private bool smsPermission;



        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            androidUtils = IoCContainer.Container.Resolve<IAndroidUtils>();
            InitActivity();
        }
        

        void InitActivity()
        {
            SetContentView(Resource.Layout.sms_settings);
            _linkingService = IoCContainer.Container.Resolve<ILinkingService>();

            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.SmsSettingsTitle;

            _tutorialCardView = FindViewById<AndroidX.CardView.Widget.CardView>(Resource.Id.tutorialCardView);
            FindViewById<TextView>(Resource.Id.tutorialTextView).Text = Text.Current.SmsSettingsNoLinkingTutorial;
            _recyclerView = FindViewById<RecyclerView>(Resource.Id.settingsList);
            _recyclerView.SetLayoutManager(new LinearLayoutManager(this, LinearLayoutManager.Vertical, false));
            _recyclerView.SetItemAnimator(new DefaultItemAnimator());

            _adapter = new SmsSettingsAdapter(this);
            // The adapter raises Update after a delete, so the tutorial card follows deletions as
            // well as OnResume.
            _adapter.Update += UpdateTutorialCardVisibility;
            _recyclerView.SetAdapter(_adapter);

            FindViewById<FloatingActionButton>(Resource.Id.thirdFab).Click += OnAddNewSmsBankSettings;

            smsPermissionRequested=false;
            // Request code 200 must match the one passed to HandleRequestPermissionResult so that
            // the result is matched to this request.
            smsPermission = androidUtils.StartRequestPermission(this, Android.Manifest.Permission.ReadSms, 200);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions,
            [GeneratedEnum] Permission[] grantResults)
        {
            // The callback closes the screen when the permission ends up denied, so the linking
            // list does not stay open without SMS access.
            smsPermissionRequested = androidUtils.HandleRequestPermissionResult(this, smsPermissionRequested,
                requestCode, permissions, grantResults, 200,
                Text.Current.PermissionSmsTitle,
                Text.Current.PermissionSmsContent,
                Text.Current.PermissionSmsNeverContent, Android.Manifest.Permission.ReadSms,
                permission =>
                {
                    if (permission == Permission.Denied)
                    {
                        Finish();
                    }
                });
        }

        protected override void OnResume()
        {
            base.OnResume();

            UpdateTutorialCardVisibility();
        }

        void UpdateTutorialCardVisibility()
        {
            // The adapter appends one empty row after the stored linkings, so a count of 1 means
            // none exist. For example, three linkings give a count of 4 and hide the card.
            _tutorialCardView.Visibility = _adapter.ItemCount == 1 ? ViewStates.Visible : ViewStates.Gone;
        }

        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            switch (requestCode)
            {
                // 5001 is the code OnAddNewSmsBankSettings uses for the add wizard. The returned
                // category, bank address and card number become a new linking, and the adapter
                // inserts it at the top because its Uid is not yet listed.
                case 5001:
                    if (resultCode == Result.Ok)
                    {
                        Linking linking = CreateLinking(
                            data.GetStringExtra("sms_settings_wizard_category_uid"),
                            data.GetStringExtra("sms_settings_wizard_bank_address"),
                            data.GetStringExtra("sms_settings_wizard_card_number"));

                        _adapter.UpdateItem(linking.Uid);

                    }
                    break;
                
                // For code 193 the permission is checked again directly, and the screen closes if
                // ReadSms is still denied.
                case 193:
                    if (CheckSelfPermission(Android.Manifest.Permission.ReadSms)
                        == Permission.Denied)
                    {
                        Finish();
                    }
                    break;

                // 5002 is the code the adapter's edit screen uses. The returned linking id picks
                // the row that UpdateItem replaces in place.
                case 5002:
                    if (resultCode == Result.Ok)
                    {
                        UpdateLinking(
                            data.GetStringExtra("sms_settings_linking_id"),
                            data.GetStringExtra("sms_settings_wizard_category_uid"),
                            data.GetStringExtra("sms_settings_wizard_bank_address"),
                            data.GetStringExtra("sms_settings_wizard_card_number"));
                        _adapter.UpdateItem(data.GetStringExtra("sms_settings_linking_id"));
                    }
                    break;

                default:
                    base.OnActivityResult(requestCode, resultCode, data);
                    break;
            }
        }

        void UpdateLinking(string linkingId, string categoryUid, string bankPhoneNumber, string cardNumber)
        {
            // The bank is resolved from its phone number before the update, because the linking
            // stores the bank's Uid rather than the address.
            Bank bank = IoCContainer.Container.Resolve<IBankService>().CreateBankIfNeeded(bankPhoneNumber);
            _linkingService.Update(linkingId, categoryUid, bank.Uid, cardNumber);
        }

        Linking CreateLinking(string categoryUid, string bankPhoneNumber, string cardNumber)
        {
            Trace.Print(Tag, $"uid {categoryUid}, bankAddress {bankPhoneNumber}, cardNumber {cardNumber}");

            Bank bank = IoCContainer.Container.Resolve<IBankService>().CreateBankIfNeeded(bankPhoneNumber);
            return IoCContainer.Container.Resolve<ILinkingService>().Create(categoryUid, bank.Uid, cardNumber);
        }

        private void OnAddNewSmsBankSettings(object sender, System.EventArgs e)
        {
            IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(AnalyticEventEnum.SmsSettingsTuningAdd);

            var intent = new Intent(this, typeof (SmsSettingsWizardActivity));
            StartActivityForResult(intent, 5001);
        }
    }
}
