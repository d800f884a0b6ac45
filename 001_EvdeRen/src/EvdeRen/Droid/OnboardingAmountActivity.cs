/*
 * Onboarding screen where the user enters starting balances for a wallet and a bank account and
 * picks a base currency. OnCreate sets the layout, resolves services from the IoC container, finds
 * views and builds two display-only categories. A currency pick changes the base currency through
 * the budget controller and rebuilds those categories. Done, Enter and Back all funnel into
 * OnDoneBtn, which passes the two amount strings to the category controller and closes the screen
 * only when it reports success.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Categories.Factories;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
	[Activity(LaunchMode = LaunchMode.SingleTop,
        ParentActivity = typeof(MainScreenActivity), ScreenOrientation = ScreenOrientation.Portrait,
        Name = "com.torrovan.evderen.material.OnboardingAmountActivity")]
	[MetaData("android.support.PARENT_ACTIVITY", Value="com.torrovan.evderen.material.MainScreenActivity")]
	public class OnboardingAmountActivity : CustomActivity
	{
        ICategoryUiController _categoryUiController;
        IAnalyticsService _anaylticsService;
        ICategoryFactory _categoryFactory;
        ICurrencyService _currencyService;
        ISettingsService _settingsService;
        IBudgetController _budgetController;
        private Category _pocket, _bank;
        private EditText _bankEditAmount, _walletEditAmount;
        private RelativeLayout _currencyRow;
        private TextView _currencyHeader, _currencyTextView, _pocketCurrency, _bankCurrency;
        private DisplayCoinView _pocketCoin;
        private TextView _pocketText;
        private DisplayCoinView _bankCoin;
        private TextView _bankText;
        private IReadOnlyDictionary<string, string> _currencies;

        /// <summary>
        /// The order matters: views exist only after SetContentView, and InitCategories needs both
        /// the factory from ResolveDependencies and the views from InitUi.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.OnboardingAmountLayout);
            ResolveDependencies();
            InitUi();
            InitCategories();

        }

        private void ResolveDependencies()
        {
            _categoryUiController = EvdeRen.Logic.IoCContainer.Container.Resolve<ICategoryUiController>();
            _anaylticsService = EvdeRen.Logic.IoCContainer.Container.Resolve<IAnalyticsService>();
            _categoryFactory = EvdeRen.Logic.IoCContainer.Container.Resolve<ICategoryFactory>();
            _currencyService = EvdeRen.Logic.IoCContainer.Container.Resolve<ICurrencyService>();
            _settingsService = EvdeRen.Logic.IoCContainer.Container.Resolve<ISettingsService>();
            _budgetController = EvdeRen.Logic.IoCContainer.Container.Resolve<IBudgetController>();
        }

        private void InitUi()
        {

            _currencyRow = FindViewById <RelativeLayout>(Resource.Id.currency_row);
            _currencyHeader = FindViewById<TextView>(Resource.Id.currency_header);
            _currencyTextView = FindViewById <TextView>(Resource.Id.currency_text);
            var header = FindViewById<TextView>(Resource.Id.header);
            var subHeader = FindViewById<TextView>(Resource.Id.sub_header);
            _pocketCoin = FindViewById <DisplayCoinView>(Resource.Id.pocket_image_button);
            _pocketText = FindViewById <TextView>(Resource.Id.pocket_text);
            _pocketCurrency = FindViewById <TextView>(Resource.Id.pocket_currency);
            _bankCoin = FindViewById <DisplayCoinView>(Resource.Id.bank_image_button);
            _bankText = FindViewById <TextView>(Resource.Id.bank_text);
            _bankCurrency = FindViewById <TextView>(Resource.Id.bank_currency);
            _walletEditAmount = FindViewById <EditText>(Resource.Id.pocket_amount_edit);
            _bankEditAmount = FindViewById <EditText>(Resource.Id.bank_amount_edit);
            var nextBtn = FindViewById <Button>(Resource.Id.next_btn);

            _currencyRow.Click += OnCurrencyRowClick;
            // Both amount fields share one handler that only logs an analytics event on each text
            // change.
            _walletEditAmount.TextChanged += new System.EventHandler<Android.Text.TextChangedEventArgs>(BalanceChanged);
            _bankEditAmount.TextChanged += new System.EventHandler<Android.Text.TextChangedEventArgs>(BalanceChanged);

            nextBtn.Text = Text.Current.NextLbl;
            // Taps within 500 ms of a previous one are ignored so a double tap does not submit
            // twice.
            nextBtn.Click += (sender, e) => {
                if (ClickHelper.PreventFastDoubleClick(sender, 500))
                {
                    return;
                }
                OnDoneBtn();
            };

            header.Typeface = subHeader.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Regular.ttf");
            header.Text = Text.Current.AndroidWelcome;
            subHeader.Text = Text.Current.AndroidWelcomeHint; 

            _pocketText.Typeface = _bankText.Typeface = _pocketCurrency.Typeface = _bankCurrency.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Regular.ttf");
        }

        /// <summary>
        /// The two categories differ in name, icon key and the 0/1 argument; they feed the labels
        /// and coin views here. This runs again after each currency pick and resets all currency
        /// labels to the service's default code.
        /// </summary>
        private void InitCategories()
        {
            _pocket = _categoryFactory.Create(Text.Current.Wallet, CategoryType.Earned, "Cash", string.Empty, 0, string.Empty, 0, false, true);
            _bank = _categoryFactory.Create(Text.Current.BankAccount, CategoryType.Earned, "Bank", string.Empty, 0, string.Empty, 1, false, true);

            _pocketText.Text = _pocket.Name;
            _bankText.Text = _bank.Name;
            _pocketCoin.SetCategory(_pocket, ExpenseColor.Yellow, false);
            _bankCoin.SetCategory(_bank, ExpenseColor.Yellow, false);

            // The currency dictionary is kept so dialog indexes can later be mapped back to codes.
            _currencies = EvdeRen.Logic.IoCContainer.Container.Resolve<IMobileCurrencyRateService>().Names;
            _pocketCurrency.Text = _bankCurrency.Text = _currencyTextView.Text = _currencyService.DefaultCurrencyCode;
            _currencyHeader.Text = Text.Current.ChooseCurrency; 
        }

        /// <summary>
        /// Enter submits the balances and the key is still passed to the base handler.
        /// </summary>
        public override bool OnKeyUp(Keycode keyCode, KeyEvent e)
        {
            if (keyCode == Keycode.Enter)
            {
                OnDoneBtn();
            }
            return base.OnKeyUp(keyCode, e);
        }

        void BalanceChanged(object sender, Android.Text.TextChangedEventArgs e)
        {
            _anaylticsService.LogEvent(EvdeRen.Logic.AnalyticEventEnum.OnboardingSetup_BalanceChanged);
        }

        /// <summary>
        /// Blank fields are written back as "0" so the controller always gets a number string. On
        /// success the accounts tutorial is marked finished and the activity closes; failures reach
        /// the controller's error callback, which shows an alert and leaves the screen open.
        /// </summary>
        private void OnDoneBtn()
        {
            if (string.IsNullOrEmpty(_walletEditAmount.Text))
            {
                _walletEditAmount.Text = "0";
            }

            if (string.IsNullOrEmpty(_bankEditAmount.Text))
            {
                _bankEditAmount.Text = "0";
            }

            if (_categoryUiController.CreateBaseCategories(_walletEditAmount.Text, _bankEditAmount.Text, OnCategoryControllerError))
            {
                _anaylticsService.LogEvent(EvdeRen.Logic.AnalyticEventEnum.OnboardingSetup_Next_WithBalance);
                _settingsService.AccountsTutorialFinished = true;
                Finish();
            }
        }

        private void OnCurrencyRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            _anaylticsService.LogEvent(EvdeRen.Logic.AnalyticEventEnum.Help_PressedAndroidAccountsCurrency);

            // The checked index is looked up from the code currently shown, and the dialog gets a
            // string array with one slot per currency.
            var index = DialogHelper.GetCheckedIndex(_currencies, _currencyTextView.Text);
            DialogHelper.ShowDialog(this, Text.Current.ChooseCurrency, new string[_currencies.Count], 
                index, DialogTypeEnum.Currency, string.Empty, string.Empty, string.Empty, OnCurrencySelected);
        }

        /// <summary>
        /// The index is resolved with ElementAt over the dictionary's enumeration, so it must match
        /// the order the dialog listed the currencies in.
        /// </summary>
        void OnCurrencySelected(string dialogTag, int index)
        {
            var currencyId = _currencies.ElementAt(index).Key;
            _pocketCurrency.Text = _bankCurrency.Text = _currencyTextView.Text = currencyId;
            _currencyTextView.Tag = currencyId;

            // Changes the base currency before InitCategories runs, so the rebuilt categories and
            // labels come after the change.
            _budgetController.ChangeBaseCurrency(currencyId);

            InitCategories();
        }

        private void SetCurrency(string currencyId)
        {
            _currencyTextView.Tag = currencyId;
            _currencyTextView.Text = currencyId;
        }

        void OnCategoryControllerError(string message)
        {
            DialogHelper.ShowOkAlert(this, message);
        }

        /// <summary>
        /// OnDoneBtn runs after the base back handling, so leaving with Back still submits the
        /// entered balances.
        /// </summary>
        public override void OnBackPressed()
        {
            base.OnBackPressed();
            OnDoneBtn();
        }
    }

}
