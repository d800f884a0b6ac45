/*
 * Runs a three-page wizard for a new SMS linking in a ViewPager: account, then bank sender, then
 * card number. Each page's fragment calls back through ISmsWizardStateListener. The activity
 * stores the value in a WizardState, logs an analytics event and moves the pager forward. The
 * card-number callback ends the wizard with a duplicate check. OnPageScrolled guards swiping
 * ahead, showing an alert and snapping back when an earlier step is empty. The state survives
 * recreation through the bundle.
 */
using Android.App;
using Android.OS;
using AndroidX.AppCompat.Widget;
using Android.Content;
using AndroidX.ViewPager.Widget;
using EvdeRen.Data;
using Android.Content.PM;
using EvdeRen.Logic;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Categories;

namespace EvdeRen.Droid.Sms
{

    [Activity(Name = "com.torrovan.evderen.material.SmsSettingsWizardActivity",
        Theme = "@style/ThemeLight",        
        ParentActivity = typeof(SmsSettingsActivity),        
        ScreenOrientation = ScreenOrientation.Portrait, 
        LaunchMode = LaunchMode.SingleTask)]
    [MetaData(name: "android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.SmsSettingsActivity")]
    public class SmsSettingsWizardActivity : CustomActivity, ViewPager.IOnPageChangeListener, ISmsWizardStateListener
	{
		private ViewPager _viewPager;
		private SmsSettingsWizardPagerAdapter _adapter;

	    private WizardState _wizardState;
        
        private CircleIndicator _pagerIndicator;
        IAnalyticsService analyticService;

        /// <summary>
        /// This flag keeps the help dialog to once per activity instance. It is not saved in the
        /// bundle, so a recreated activity can show the dialog again.
        /// </summary>
        private bool _numberPageShowed;

        protected override void OnCreate(Bundle bundle)
        {
            analyticService = IoCContainer.Container.Resolve<IAnalyticsService>();

            // A non-null bundle means recreation, and the collected values are read back under the
            // same keys OnSaveInstanceState writes. The state is assigned before base.OnCreate, so
            // it is non-null by the time restored fragments exist.
            if (bundle != null)
            {
                _wizardState = new WizardState
                {
                    CategoryUid = bundle.GetString("sms_settings_wizard_category_uid"),
                    BankAddress = bundle.GetString("sms_settings_wizard_bank_address"),
                    CardNumber = bundle.GetString("sms_settings_wizard_card_number")
                };
            }
            else
            {
                _wizardState = new WizardState();
            }
            base.OnCreate(bundle);
            
			SetContentView(Resource.Layout.view_pager_with_curry);
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            toolbar.SetContentInsetsRelative(0, 0);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.BackArrow);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowCustomEnabled(false);

            SupportActionBar.Title = Text.Current.ChooseAccountAlert;
	        
            _viewPager = FindViewById<ViewPager>(Resource.Id.view_pager);
			_viewPager.AddOnPageChangeListener(this);
			
	        _adapter = new SmsSettingsWizardPagerAdapter(this);
	        _viewPager.Adapter = _adapter;

            _pagerIndicator = FindViewById<CircleIndicator>(Resource.Id.pager_indicator);
            _pagerIndicator.SetViewPager(_viewPager);
        }

        protected override void OnSaveInstanceState(Bundle outState)
        {
            base.OnSaveInstanceState(outState);
            outState.PutString("sms_settings_wizard_category_uid", _wizardState.CategoryUid);
            outState.PutString("sms_settings_wizard_bank_address", _wizardState.BankAddress);
            outState.PutString("sms_settings_wizard_card_number", _wizardState.CardNumber);
        }

        public void OnPageScrollStateChanged(int state)
		{
            
		}

		/// <summary>
		/// Position is the leftmost visible page, and the callback fires repeatedly while scrolling
		/// and when a page settles. Case 1 therefore runs while the bank page is on screen or being
		/// left.
		/// </summary>
		public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels)
		{
		    switch (position)
		    {
		        case 1:
		            OnBankListPageScrolled();
		            break;
		        case 2:
		            OnSmsListPageScrolled();
		            break;
		    }
		}

		/// <summary>
		/// Only pages 0 to 2 change the title and indicator background, and the number page uses a
		/// different background color.
		/// </summary>
		public void OnPageSelected(int position)
		{
		    switch (position)
		    {
		        case 0:
		            SupportActionBar.Title = Text.Current.ChooseAccountAlert;
                    _pagerIndicator.SetBackgroundColor(Resources.GetColor(Resource.Color.window_background_2));
		            break;
                case 1:
		            SupportActionBar.Title = Text.Current.SmsSelectSmsFromBank;
                    _pagerIndicator.SetBackgroundColor(Resources.GetColor(Resource.Color.window_background_2));
                    break;
                case 2:
		            SupportActionBar.Title = Text.Current.SmsSelectCardNumber;
                    _pagerIndicator.SetBackgroundColor(Resources.GetColor(Resource.Color.window_background_1));
                    break;
		    }
		}

	    public void OnCategoryUidChanged(string categoryUid)
	    {
	        analyticService.LogEvent(AnalyticEventEnum.SmsSettingsWizard2ndPageOpened);
			// The value is stored before moving the pager, so the scroll guard for page 1 finds
			// the uid already set.
			_wizardState.CategoryUid = categoryUid;
            _viewPager.SetCurrentItem(1, true);
		}

		public void OnBankAddressChanged(string bankAddress)
		{
		    analyticService.LogEvent(AnalyticEventEnum.SmsSettingsWizard3rdPageOpened);
			// Stored before the pager moves, so OnSmsListPageScrolled sees the bank address and
			// refreshes the number page with it.
			_wizardState.BankAddress = bankAddress;
            _viewPager.SetCurrentItem(2, true);
		}

		public void OnCardNumberChanged(string cardNumber)
        {
	        analyticService.LogEvent(AnalyticEventEnum.SmsSettingsWizard4thPageOpened);
	        _wizardState.CardNumber = cardNumber;
            FinishWizard();
		}

        private void FinishWizard()
        {
            var categoryUid = _wizardState.CategoryUid;
            var bankAddress = _wizardState.BankAddress;
            var cardNumber = _wizardState.CardNumber;
            var bank = IoCContainer.Container.Resolve<IBankService>().FindByPhoneNumber(bankAddress);

            // An empty linking id is passed because this creates a new linking. An unknown bank
            // skips the check entirely.
            if (bank != null && IoCContainer.Container.Resolve<ILinkingService>().IsDuplicate(categoryUid, bank.Uid, cardNumber, ""))
            {
				var bankName = IoCContainer.Container.Resolve<IBankService>().FindByPhoneNumber(bankAddress).Name;
                var dupe = IoCContainer.Container.Resolve<ILinkingService>().FindDuplicate(categoryUid, bank.Uid, cardNumber, "");
                var categoryName = IoCContainer.Container.Resolve<ICategoryUiController>().Get(dupe.CategoryUid).Name;

                DialogHelper.ShowOkAlert(this, string.Format(Text.Current.SmsCardNumberAlreadyUsedAlert, cardNumber, bankName, categoryName), "");
			}
			else
			{
				// Unlike the edit screen, the result carries no linking id.
				var intent = new Intent();
				intent.PutExtra("sms_settings_wizard_category_uid", categoryUid);
				intent.PutExtra("sms_settings_wizard_bank_address", bankAddress);
				intent.PutExtra("sms_settings_wizard_card_number", cardNumber);
				SetResult(Result.Ok, intent);
				Finish();
			}
        }

        /// <summary>
        /// Leaving the account empty sends the user back to page 0 without animation.
        /// </summary>
        private void OnBankListPageScrolled()
		{
			if (string.IsNullOrEmpty(_wizardState.CategoryUid))
			{
			    DialogHelper.ShowOkAlert(this, Text.Current.SmsWizardSelectAccountFirst, "");
				_viewPager.SetCurrentItem(0, false);
			}
		}

	    /// <summary>
	    /// With no bank chosen, the user is sent to the first missing step: page 0 if the account
	    /// is empty, otherwise page 1. With a bank chosen, the number page reloads its list for
	    /// that sender.
	    /// </summary>
	    private void OnSmsListPageScrolled()
	    {
	        if (string.IsNullOrEmpty(_wizardState.BankAddress))
	        {
	            if (string.IsNullOrEmpty(_wizardState.CategoryUid))
	            {
	                DialogHelper.ShowOkAlert(this, Text.Current.SmsWizardSelectAccountFirst, "");
                    _viewPager.SetCurrentItem(0, false);
	            }
	            else
	            {
					DialogHelper.ShowOkAlert(this, Text.Current.SmsWizardSelectSmsFirst, "");
                    _viewPager.SetCurrentItem(1, false);
	            }
	        }
	        else
	        {
	            var fragment = _adapter.GetFragmentTag(2);
	            if (fragment != null)
	            {
	                if (fragment is SmsSettingsWizardNumberFragment)
	                {
	                    (fragment as SmsSettingsWizardNumberFragment).Refresh(_wizardState.BankAddress);
	                }
	            }

	        }

            // The card-number help image appears on the first scroll to this page, and only while
            // no linking exists yet.
            if (!IoCContainer.Container.Resolve<ILinkingService>().IsAny() && !_numberPageShowed)
            {
                _numberPageShowed = true;
                DialogHelper.ShowOkAlertWithImage(this, Text.Current.SmsWizardCardNumberHelp, Resource.Drawable.SmsWizardHelp, "", Text.Current.GotItAlert);
            }

	    }
    }
}
