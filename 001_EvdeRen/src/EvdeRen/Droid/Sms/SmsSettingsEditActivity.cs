/*
 * Edits one step of an existing SMS linking. The launching intent names the wizard screen and
 * carries the current category uid, bank address, card number and linking id. The activity hosts
 * only the fragment for that screen. When the fragment reports a value through
 * ISmsWizardStateListener, the matching field is replaced and OnFinishActivity runs a duplicate
 * check. A duplicate shows an alert and keeps the screen open. Otherwise all four values are
 * returned with Result.Ok.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Content;

using EvdeRen.Data.Sms;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Sms;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Logic.Categories;
using Android.Content.PM;

namespace EvdeRen.Droid.Sms
{
    [Activity(Name = "com.torrovan.evderen.material.SmsSettingsEditActivity",
        Theme = "@style/ThemeLight",
        ParentActivity = typeof(SmsSettingsActivity),
        ScreenOrientation = ScreenOrientation.Portrait,        
        LaunchMode = LaunchMode.SingleTask)]
    [MetaData(name: "android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.SmsSettingsActivity")]
    public class SmsSettingsEditActivity : CustomActivity, ISmsWizardStateListener
    {
        /// <summary>
        /// These fields start with the values from the intent, and each visit replaces only the one
        /// belonging to the shown screen.
        /// </summary>
        private string _categoryUid;
        private string _bankPhoneNumber;
        private string _cardNumber;
        private string _linkingId;
        
        
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.sms_settings_edit);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.BackArrow);

            // A missing extra reads as 0. Any value not matched below falls to the default case,
            // which shows the account picker.
            var screen = (SmsWizardScreen)Intent.GetIntExtra("sms_settings_wizard_screen", 0);
            _linkingId = Intent.GetStringExtra("sms_settings_linking_id");
            _categoryUid = Intent.GetStringExtra("sms_settings_wizard_category_uid");
            _bankPhoneNumber = Intent.GetStringExtra("sms_settings_wizard_bank_address");
            _cardNumber = Intent.GetStringExtra("sms_settings_wizard_card_number");

            		
	        AndroidX.Fragment.App.Fragment fragment;
            string title;
            switch (screen)
            {
                case SmsWizardScreen.Category:
                    fragment = SmsSettingsWizardAccountFragment.NewInstance(_categoryUid);
                    title = Text.Current.ChooseAccountAlert;
                    break;
                case SmsWizardScreen.Bank:
                    fragment = SmsSettingsWizardBankFragment.NewInstance(_bankPhoneNumber);
                    title = Text.Current.SmsSelectSmsFromBank;
                    break;
                case SmsWizardScreen.Number:
                    fragment = SmsSettingsWizardNumberFragment.NewInstance(_bankPhoneNumber, _cardNumber);
                    title = Text.Current.SmsSelectCardNumber;
                    break;
                default:
                    fragment = SmsSettingsWizardAccountFragment.NewInstance(_categoryUid);
                    title = Text.Current.ChooseAccountAlert;
                    break;
            }
            
            SupportActionBar.Title = title;

	        // On recreation the fragment manager restores the fragment added earlier, and adding
	        // again would stack a second copy. The fragment built above is therefore used only on
	        // first creation.
	        if (bundle == null)
	        {
				var fragmentTransaction = SupportFragmentManager.BeginTransaction();
				fragmentTransaction.Add(Resource.Id.fragment_container, fragment);
				fragmentTransaction.Commit();
	        }
        }

        public void OnCategoryUidChanged(string categoryUid)
        {
            _categoryUid = categoryUid;
            OnFinishActivity();
        }

        public void OnBankAddressChanged(string bankAddress)
        {
            _bankPhoneNumber = bankAddress;
            OnFinishActivity();
        }

        public void OnCardNumberChanged(string cardNumber)
        {
            _cardNumber = cardNumber;
            OnFinishActivity();
        }

        private void OnFinishActivity()
        {
            // An unknown bank address gives null, which skips the duplicate check and returns the
            // values directly.
            var bank = IoCContainer.Container.Resolve<IBankService>().FindByPhoneNumber(_bankPhoneNumber);

            // The wizard passes an empty string here, while the lookup here receives the edited
            // linking's own id.
            if (bank != null && IoCContainer.Container.Resolve<ILinkingService>().IsDuplicate(_categoryUid, bank.Uid, _cardNumber, _linkingId))
            {
				var bankName = bank.Name;
				var dupe = IoCContainer.Container.Resolve<ILinkingService>().FindDuplicate(_categoryUid, bank.Uid, _cardNumber, _linkingId);
				var categoryName = IoCContainer.Container.Resolve<ICategoryUiController>().Get(dupe.CategoryUid).Name;

				// The activity stays open with the new value kept. Picking again calls
				// OnFinishActivity once more.
				DialogHelper.ShowOkAlert(this, string.Format(Text.Current.SmsCardNumberAlreadyUsedAlert, _cardNumber, bankName, categoryName), "");
			}
			else
			{
				// The result extras reuse the incoming intent's keys, so the caller reads them
				// back under the same names.
				var intent = new Intent();
				intent.PutExtra("sms_settings_linking_id", _linkingId);
				intent.PutExtra("sms_settings_wizard_category_uid", _categoryUid);
				intent.PutExtra("sms_settings_wizard_bank_address", _bankPhoneNumber);
				intent.PutExtra("sms_settings_wizard_card_number", _cardNumber);
				SetResult(Result.Ok, intent);
				Finish();
			}
        }
    }
}
