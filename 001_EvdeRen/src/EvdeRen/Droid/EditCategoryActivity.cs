/*
 * Drives one screen that creates or edits a single category (account, debt, expense, income, goal
 * or wish-list item), chosen by the uid and type extras in the starting intent; an empty or
 * missing uid means a new category. OnCreate injects views, resolves services from the container,
 * builds the toolbar, wires handlers and fills the fields through Setup, and OnResume reapplies
 * the type-dependent look through Update. The type, currency, icon and typed text live in fields
 * that handlers change, while the chosen icon and currency also sit in view tags. The done handler
 * reads those fields and tags, calls Create or Update on the category controller, and returns the
 * uid to the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using EvdeRen.Logic.Sms;
using EvdeRen.Droid.Premium;
using EvdeRen.Droid.Sms;
using EvdeRen.Premium;
using Com.Lilarcor.Cheeseknife;
using Evderen.Services.CommonLogic.Enums;
using Java.Util;
using Logic.Categories;
using ViewState = Android.Views.ViewStates;

namespace EvdeRen.Droid
{
    /// <summary>
    /// Registered under a fixed Java name with MainScreenActivity as its up-navigation parent;
    /// SingleTop reuses an instance already on top of the task instead of stacking another.
    /// </summary>
    [Activity(Name = "com.torrovan.evderen.material.EditCategoryActivity",
        Theme = "@style/ThemeLight",
        ScreenOrientation = global::Android.Content.PM.ScreenOrientation.Portrait,
        ParentActivity = typeof(MainScreenActivity),
        LaunchMode = global::Android.Content.PM.LaunchMode.SingleTop)]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class EditCategoryActivity : CustomActivity
    {
        /// <summary>
        /// Order matters: views must be injected before InitUi and Setup touch them, and the extras
        /// and services must be read before InitUi, which uses _categoryType and the settings
        /// service.
        /// </summary>
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.EditCategoryActivityLayout);
            Cheeseknife.Inject(this);

            // A missing uid leaves _categoryUid null, which every later check treats as a new
            // category; a missing type falls back to Account.
            _categoryUid = Intent.GetStringExtra("EditCategoryExtra_CategoryUid");
            _categoryType = (CategoryType) Intent.GetIntExtra("EditCategoryExtra_CategoryType", (int) CategoryType.Account);

            ResolveDependences();
            InitToolbar();
            InitUi();
            Setup();
        }

        /// <summary>
        /// Update runs on every resume, so the lock icon follows the current license state, for
        /// example after coming back from the premium screen opened by the type row.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            Update();
        }

        /// <summary>
        /// The default currency code seeds _currency, which Setup shows for a new category.
        /// </summary>
        private void ResolveDependences()
        {
            _categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            _linkingService = IoCContainer.Container.Resolve<ILinkingService>();
            _settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            _categoryIconNamesFactory = IoCContainer.Container.Resolve<ICategoryIconNamesFactory>();		  
        	_licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            _currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            _analyticsService = IoCContainer.Container.Resolve<IAnalyticsService>();
            _premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
            _smsService = IoCContainer.Container.Resolve<ISmsService>();
            _currency = _currencyService.DefaultCurrencyCode;
        }

        /// <summary>
        /// Wires the row click handlers once and builds the name autocomplete from the icon names
        /// for the type known at creation.
        /// </summary>
        private void InitUi()
        {
            _categoryTypeRow.Click += OnCategoryTypeRowClick;
            _considerInBalanceRow.Click += OnConsiderInBalanceRowClick;
            _currencyRow.Click += OnCurrencyRowClick;
            _selectIconBtn.Click += OnSelectIconClick;
            _bankSetupRow.Click += OnBankSetupRowClick;
            _inBudgetPeriodTextView.Text = ValuesHelper.GetDurationOfPeriodText(_settingsService.DurationOfPeriod);

            // The icon-name set is taken once here for the starting type and captured by the
            // ItemClick handler below.
            var iconNames = _categoryIconNamesFactory.FromType(_categoryType);
            var names = iconNames.GetIconNames();

            // A threshold of 1 lets suggestions appear after the first typed character.
            _nameEditText.Threshold = 1;
            // Picking a suggestion passes the picked text to TryGetIconByName and hands the lookup
            // result to SetIcon.
            _nameEditText.ItemClick += (sender, e) =>
            {
                var iconName = _nameEditText.Text;
                var icon = iconNames.TryGetIconByName(iconName);
                SetIcon(icon);
            };
            // _name and _amount mirror the edit texts so that Setup, when it runs again after a
            // type change, writes back what the user had typed.
            _nameEditText.TextChanged += (sender, e) => { _name = _nameEditText.Text; };
            _amountEditText.TextChanged += (sender, e) => { _amount = _amountEditText.Text; };

            _currencyRow.Header = Text.Current.ChooseCurrency;
            _categoryTypeRow.Header = Text.Current.AccountType;
            // Any type other than Expense and Finance, Income and debts included, starts with the
            // default-account label.
            if (_categoryType == CategoryType.Expense)
            {
                _categoryTypeRow.Value = Text.Current.Expense2;
            }
            else if (_categoryType == CategoryType.Finance)
            {
                _categoryTypeRow.Value = Text.Current.Goal;
            }
            else
            {
                _categoryTypeRow.Value = Text.Current.DefaultAccount;
            }

            _bankSetupRow.Header = Text.Current.SmsLinkedCards;
            _bankSetupRow.Value = Text.Current.Setup;

            // The drop-down spans the screen minus 40dp on each side and is shifted 26dp to the
            // left; for example, if DpToPx(40f) gives 120px on a 1080px-wide screen, the list is
            // 840px wide.
            _nameEditText.Adapter = new ArrayAdapter<string>(this, Resource.Layout.DropDownItemLayout, names.ToList());
            _nameEditText.DropDownWidth = MultipleScreens.ScreenWidth - (2 * MultipleScreens.DpToPx(40f));
            _nameEditText.DropDownHorizontalOffset = -MultipleScreens.DpToPx(26f);

        }

        /// <summary>
        /// Handles the two requests this screen starts: 5002 from the bank setup row and 2300 from
        /// the icon button.
        /// </summary>
        protected override void OnActivityResult(int requestCode, Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Returning from SMS settings refreshes the linked-card text for an existing category
            // whatever the result code; an empty link string resets the label to the setup prompt.
            if (requestCode == 5002)
            {
                if (!string.IsNullOrEmpty(_categoryUid))
                {
                    var text = _linkingService.GetLinkingStringForCategory(_categoryUid);
                    _bankSetupRow.Value = string.IsNullOrEmpty(text) ? Text.Current.Setup : text;
                }
            }

            if (requestCode == 2300)
            {
                // Only an OK result carries an icon, so a cancelled chooser keeps the current one;
                // the icon is also kept in _icon so a later Setup run shows it again.
                if ((int) resultCode == (int) Result.Ok)
                {
                    _icon = data.GetStringExtra("ChooseIconResultExtra_Icon");
                    SetIcon(_icon);
                }
            }
        }

        /// <summary>
        /// Resets every field to its new-category state from the cached _name, _amount, _icon and
        /// _currency, then, for an existing category, overwrites them with the stored values; it
        /// runs at creation and again after switching between expense and goal.
        /// </summary>
        private void Setup()
        {
            // Counting in balance is the default; for an existing category the stored flag
            // replaces it below.
            _considerInBalanceRow.Checked = true;
            _considerInBalanceText.Text = Text.Current.UseInBalance;
            SetIcon(_icon);
            SetTextWithoutOpeningPopup(_nameEditText, _name);
            _nameEditText.Hint = Text.Current.Name;
            _amountEditText.Text = _amount;
            var newCategory = string.IsNullOrEmpty(_categoryUid);
            // Type, balance and bank rows start hidden; Update reveals the ones the current type
            // needs.
            _categoryTypeRow.Visibility = _considerInBalanceRow.Visibility = ViewState.Gone;
            // The decorator is built for its effect on the amount field; the instance itself is
            // not stored.
            new AmountEditTextDecorator(_amountEditText);
            _bankSetupRow.Visibility = ViewState.Gone;
            SetCurrency(_currency);
            if (!newCategory)
            {
                var category = _categoryUiController.Get(_categoryUid);
                SetTextWithoutOpeningPopup(_nameEditText, category.Name);
                // Balance-like types show the stored amount; every other type shows the periodized
                // limit amount instead.
                if (_categoryType == CategoryType.Account ||
                    _categoryType == CategoryType.Debt ||
                    _categoryType == CategoryType.RegularDebt ||
                    _categoryType == CategoryType.WishListItem)
                {
                    _amountEditText.Text = category.Amount.ToString(Text.CurrentCultureInfo);
                    // A debt's amount is read-only while editing.
                    _amountEditText.Enabled = _categoryType != CategoryType.Debt;
                    // The bank row shows only when the SMS feature is available for the device
                    // language and the type is Account, as debts, regular debts and wish-list
                    // items are excluded.
                    _bankSetupRow.Visibility = _smsService.IsSmsFeatureAvailable(Locale.Default.Language) &&
                    _categoryType != CategoryType.Debt &&
                    _categoryType != CategoryType.RegularDebt &&
                    _categoryType != CategoryType.WishListItem ? ViewState.Visible : ViewState.Gone;

                    var linkingString = _linkingService.GetLinkingStringForCategory(_categoryUid);
                    if (!string.IsNullOrEmpty(linkingString))
                    {
                        _bankSetupRow.Value = linkingString;
                    }
                }
                else
                {
                    _amountEditText.Text = category.PeriodizedLimitAmount.ToString(Text.CurrentCultureInfo);
                }
                // Currency is not sent by the update call in OnDoneBtnClick, and the row is hidden
                // for existing categories.
                _currencyRow.Visibility = ViewState.Gone;
                // The stored flag is an exclusion, so it is inverted for the checkbox.
                _considerInBalanceRow.Checked = !category.ExceptFromBalance;
                _categoryTypeRow.Visibility = ViewState.Gone;
                SetCurrency(category.CurrencyId);
                SetIcon(category.Icon);

                // Puts the cursor after the loaded name.
                _nameEditText.SetSelection(_nameEditText.Text.Length);
            }
            Update();
        }

        /// <summary>
        /// Applies the title, colors, hints and row visibility for the current type; it runs from
        /// Setup and on every resume, and values a branch does not set stay as earlier calls left
        /// them.
        /// </summary>
        private void Update()
        {
            // Hidden by default; only the income and expense branches show the budget-period text.
            _inBudgetPeriodTextView.Visibility = ViewState.Gone;
            // Example: an Account without a license gets the lock icon on the type row, while
            // Expense and Finance never do.
            var shouldLock = _categoryType != CategoryType.Expense
                && _categoryType != CategoryType.Finance
                && !_licenseManager.HasLicense;

            _categoryTypeRow.UpdateLockIconVisibility(shouldLock);

            var newCategory = string.IsNullOrEmpty(_categoryUid);
            switch (_categoryType)
            {
                case CategoryType.Income:
                    _titleTextView.Text = newCategory ? Text.Current.AddNewIncome : Text.Current.EditIncome;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_income_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.income_background);
                    _amountEditText.Hint = Text.Current.IncomeAmount;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.IncomeTransactionColorBackground));

                    _inBudgetPeriodTextView.Visibility = ViewState.Visible;
                    break;

                case CategoryType.Account:
                case CategoryType.RegularDebt:
                case CategoryType.Debt:
                    _titleTextView.Text = newCategory ? Text.Current.AddNewAccount : Text.Current.EditAccount;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_account_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.account_background);
                    _amountEditText.Hint = Text.Current.AccountAmount;
                    _categoryTypeRow.Visibility = _considerInBalanceRow.Visibility = ViewState.Visible;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.AccountTransactionColorBackground));

                    break;

                case CategoryType.Expense:
                    _titleTextView.Text = newCategory ? Text.Current.AddNewExpense : Text.Current.EditExpense;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_expense_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.expense_background);
                    _amountEditText.Hint = Text.Current.ExpenseAmount;
                    _categoryTypeRow.Visibility = ViewState.Visible;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.ExpenseTransactionColorBackground));

                    _inBudgetPeriodTextView.Visibility = ViewState.Visible;
                    break;

                case CategoryType.Finance:
                    _titleTextView.Text = newCategory
                        ? Text.Current.AddNewFinanceGoal
                        : Text.Current.EditGoal;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_finance_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.finance_background);
                    _amountEditText.Hint = Text.Current.WantToAccumulate;
                    _categoryTypeRow.Visibility = ViewState.Visible;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.GoalTransactionColorBackground));

                    break;

                case CategoryType.WishListItem:
                    _titleTextView.Text = newCategory ? Text.Current.AddNewAccount : Text.Current.EditAccount;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_account_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.account_background);
                    _amountEditText.Hint = Text.Current.AccountAmount;
                    _categoryTypeRow.Visibility = _considerInBalanceRow.Visibility = ViewState.Gone;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.AccountTransactionColorBackground));
                    break;

                // Any other type gets the account look with the income hint, and unlike the
                // account case it leaves the type and balance rows alone.
                default:
                    _titleTextView.Text = newCategory ? Text.Current.AddNewAccount : Text.Current.EditAccount;
                    _selectIconBackgroundImage.SetBackgroundResource(Resource.Drawable.edit_icon_panel_account_background);
                    _topPanel.SetBackgroundResource(Resource.Drawable.account_background);
                    _amountEditText.Hint = Text.Current.IncomeAmount;
                    SetStatusBarColor(Resources.GetColor(Resource.Color.AccountTransactionColorBackground));
                    break;
            }

            // Wish-list items never allow amount edits and debts allow them only when new; for
            // example, editing an existing Debt gives false and a new Debt gives true, overriding
            // what Setup set.
            _amountEditText.Enabled = _categoryType != CategoryType.WishListItem
                && (newCategory || _categoryType != CategoryType.Debt);
            // The grey background is set only for wish-list items; nothing here resets it for
            // other types.
            if (_categoryType == CategoryType.WishListItem)
            {
                _amountEditText.SetBackgroundResource(Resource.Drawable.grey_rounded_corners_background);
            }

            // Existing categories never show the type row, overriding any branch above that made
            // it visible.
            if (!newCategory)
            {
                _categoryTypeRow.Visibility = ViewState.Gone;
            }
        }

        /// <summary>
        /// Detaching the adapter while the text is set keeps the autocomplete from filtering and
        /// dropping down its list for text set by code; the adapter is restored afterwards and the
        /// cursor put at the end.
        /// </summary>
        private void SetTextWithoutOpeningPopup(AutoCompleteTextView edit, string text)
        {
            var disableEditText = edit.Adapter;
            edit.Adapter = null;
            edit.Text = text;
            edit.Adapter = disableEditText;
            edit.SetSelection(edit.Text.Length);
        }

        /// <summary>
        /// The tag is what OnDoneBtnClick saves; the value is only the displayed text.
        /// </summary>
        private void SetCurrency(string currencyId)
        {
            _currencyRow.Tag = currencyId;
            _currencyRow.Value = currencyId;
        }

        /// <summary>
        /// Replaces the name only while the field is empty or still equals the name IconToName
        /// gives for the previous icon, so a name the user typed stays. Example: with icon A's name
        /// shown, choosing icon B swaps in B's name; once the user types their own name, choosing B
        /// leaves it. The button tag always ends up holding the new icon, which the next call and
        /// the done handler read.
        /// </summary>
        private void SetIcon(string icon)
        {

            var currentIcon = (string) _selectIconBtn.Tag ?? "";
            var iconName = IconToName(currentIcon) ?? "";

            if (_nameEditText.Text == iconName || _nameEditText.Text == "")
            {
                var iconNameToSet = IconToName(icon);
                if (!string.IsNullOrEmpty(iconNameToSet))
                {
                    SetTextWithoutOpeningPopup(_nameEditText, iconNameToSet);
                }
            }

            // An empty icon clears the image and shows the placeholder label.
            if (string.IsNullOrEmpty(icon))
            {
                _iconTextView.Text = Text.Current.Icon;
                _iconTextView.Visibility = ViewState.Visible;
                _selectIconBtn.SetImageDrawable(null);
            }
            else
            {
                _iconTextView.Visibility = ViewState.Gone;
                // The drawable depends on both the icon and the current type.
                _selectIconBtn.SetImageDrawable(Resources.GetDrawable(Icons.GetIconResourceId(icon, _categoryType)));
            }

            _selectIconBtn.Tag = icon;
        }

        /// <summary>
        /// Expense and goal switch between each other freely; every other type, Income included,
        /// shows the account/debt choice only with a license and otherwise opens the premium
        /// screen.
        /// </summary>
        private void OnCategoryTypeRowClick(object sender, EventArgs e)
        {
            if (_categoryType == CategoryType.Finance || _categoryType == CategoryType.Expense)
            {
                var isGoalChecked = _categoryType == CategoryType.Finance;
                // Index 1 preselects the second option, matching the position mapping in
                // OnCategoryTypeSelected.
                var checkedIndex = isGoalChecked ? 1 : 0;
                DialogHelper.ShowOptionDialogWithoutButtons(
                    this,
                    Text.Current.AccountType,
                    new[] {Text.Current.Expense2, Text.Current.Goal},
                    checkedIndex,
                    OnCategoryTypeSelected);
            }
            else
            {
                if (_licenseManager.HasLicense)
                {
                    var isDebtChecked = _categoryType == CategoryType.Debt;
                    var checkedIndex = isDebtChecked ? 1 : 0;
                    DialogHelper.ShowOptionDialogWithoutButtons(
                        this,
                        Text.Current.AccountType,
                        new[] {Text.Current.DefaultAccount, Text.Current.DebtAccount},
                        checkedIndex,
                        OnCategoryTypeSelected);
                }
                else
                {
                    var intent = _premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.EditAccount);
                    StartActivity(intent);
                }
            }
        }

        /// <summary>
        /// For Account or Debt, position 0 maps to Account and 1 to Debt; for any other current
        /// type, 0 maps to Expense and 1 to Finance.
        /// </summary>
        private void OnCategoryTypeSelected(string tag, int checkedPosition)
        {
            if (_categoryType == CategoryType.Debt || _categoryType == CategoryType.Account)
            {
                _categoryTypeRow.Value = checkedPosition == 0 ? Text.Current.DefaultAccount : Text.Current.DebtAccount;
                _categoryType = checkedPosition == 0 ? CategoryType.Account : CategoryType.Debt;

                var newCategory = string.IsNullOrEmpty(_categoryUid);
                // The bank row comes back only for an existing plain account; choosing Account
                // checks the balance box and choosing Debt unchecks it.
                _bankSetupRow.Visibility = _categoryType == CategoryType.Account && !newCategory ? ViewState.Visible : ViewState.Gone;
                _considerInBalanceRow.Checked = _categoryType == CategoryType.Account;
            }
            else
            {
                _categoryTypeRow.Value = checkedPosition == 0 ? Text.Current.Expense2 : Text.Current.Goal;

                _categoryType = checkedPosition == 0 ? CategoryType.Expense : CategoryType.Finance;
                if (_categoryType == CategoryType.Finance)
                {
                    _analyticsService.LogEvent(AnalyticEventEnum.SelectFinanceChoice_Goal);
                }
                // Setup rebuilds the screen for the new type, restoring the typed name and amount
                // from _name and _amount and resetting the balance box.
                Setup();
            }
        }

        /// <summary>
        /// A second tap within 500ms is ignored.
        /// </summary>
        private void OnCurrencyRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 500))
            {
                return;
            }

            // Currency names are fetched on each click and kept in _currencies so
            // OnCurrencySelected can map the picked index back; the dialog gets an array of that
            // many null entries.
            _currencies = IoCContainer.Container.Resolve<IMobileCurrencyRateService>().Names;
            var checkedIndex = DialogHelper.GetCheckedIndex(_currencies, _currencyRow.Value);
            DialogHelper.ShowDialog(this, Text.Current.ChooseCurrency, new string[_currencies.Count], checkedIndex, DialogTypeEnum.Currency,
                string.Empty, string.Empty, string.Empty, OnCurrencySelected);
        }

        /// <summary>
        /// The index follows the enumeration order of _currencies; the key becomes the tag, the
        /// shown value and _currency, and _currency is what a later Setup run shows.
        /// </summary>
        private void OnCurrencySelected(string dialogTag, int index)
        {
            var currency = _currencies.ElementAt(index);
            _currencyRow.Tag = currency.Key;
            _currencyRow.Value = currency.Key;
            _currency = currency.Key;
        }

        /// <summary>
        /// The current type goes to the chooser as an int extra; its answer arrives in
        /// OnActivityResult as request 2300.
        /// </summary>
        private void OnSelectIconClick(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(ChooseIconActivity));
            intent.PutExtra("ChooseIconExtra_CategoryType", (int) _categoryType);
            StartActivityForResult(intent, 2300);
            OverridePendingTransition(Resource.Animation.evderen_slide_in_from_bottom,
                Resource.Animation.evderen_frozen_fade_out);
        }

        /// <summary>
        /// Request 5002 makes OnActivityResult refresh the linked-card text on return.
        /// </summary>
        private void OnBankSetupRowClick(object sender, EventArgs e)
        {
            _analyticsService.LogEvent(AnalyticEventEnum.BankSetup_EditIncome);
            StartActivityForResult(typeof(SmsSettingsActivity), 5002);
        }

        /// <summary>
        /// Tapping anywhere on the row toggles the check, and analytics records the new state.
        /// </summary>
        private void OnConsiderInBalanceRowClick(object sender, EventArgs e)
        {
            _considerInBalanceRow.Toggle();
            var considerInBalanceEvent = _considerInBalanceRow.Checked
                ? AnalyticEventEnum.EditCategory_InBalance_Checked
                : AnalyticEventEnum.EditCategory_InBalance_Unchecked;
            _analyticsService.LogEvent(considerInBalanceEvent);
        }

        /// <summary>
        /// Reads the current fields and tags, creates or updates the category, and on success
        /// returns its uid with an OK result; taps within 1500ms of the last are dropped.
        /// </summary>
        private void OnDoneBtnClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender, 1500))
            {
                return;
            }
            string name = _nameEditText.Text;
            string amount = _amountEditText.Text;
            string icon = (string) _selectIconBtn.Tag;
            string currencyId = (string) _currencyRow.Tag;
            // Checked means counted in balance; the controller receives the negation as the
            // exclusion flag.
            bool checkedState = _considerInBalanceRow.Checked;
            Category category;

            if (string.IsNullOrEmpty(_categoryUid))
            {
                Stopwatch stopWatch = Stopwatch.StartNew();
                // A null category stops here, leaving the screen open with no result set; the
                // controller gets OnCategoryControllerError to report errors.
                category = _categoryUiController.Create(_categoryType, name, icon, currencyId, amount, !checkedState, false, OnCategoryControllerError);
                if (category == null)
                {
                    return;
                }

                stopWatch.Stop();
                System.Console.WriteLine($"******** categoryUiController.Create MS = {stopWatch.ElapsedMilliseconds}");
                stopWatch.Restart();
                // Creating a goal logs its name as extra analytics data.
                if (category.CategoryType == CategoryType.Finance)
                {
                    var extra = new Dictionary<string, string>() {
                        {"name", category.Name}
                    };

                    _analyticsService.LogEvent(AnalyticEventEnum.AddGoal_Save, extra);
                }
                stopWatch.Stop();
                System.Console.WriteLine($"********* EditcateogryActivity Elapsed MS = {stopWatch.ElapsedMilliseconds}");
            }
            else
            {
                // No currency id is passed; Setup hides the currency row for existing categories.
                category = _categoryUiController.Update(_categoryType, _categoryUid, name, icon, amount, !checkedState, OnCategoryControllerError);
                if (category == null)
                {
                    return;
                }
            }

            // The uid is returned under the same extra key used to start this screen.
            var intent = new Intent();
            intent.PutExtra("EditCategoryExtra_CategoryUid", category.Uid);
            SetResult(global::Android.App.Result.Ok, intent);
            Finish();
        }

        private void OnCategoryControllerError(string errorText)
        {
            DialogHelper.ShowOkAlert(this, errorText);
        }

        /// <summary>
        /// Resolves the icon-name set for the current type on each call, so it follows type changes
        /// made after InitUi.
        /// </summary>
        private string IconToName(string iconName)
        {
            return IoCContainer.Container.Resolve<ICategoryIconNamesFactory>().FromType(_categoryType).TryGetIconByName(iconName);
        }

        /// <summary>
        /// Services resolved in ResolveDependences during OnCreate.
        /// </summary>
        private ICategoryUiController _categoryUiController;
        private ILinkingService _linkingService;
        private ISettingsService _settingsService;
        private ICategoryIconNamesFactory _categoryIconNamesFactory;
        private ILicenseManager _licenseManager;
        private ICurrencyService _currencyService;
        private IAnalyticsService _analyticsService;
        private IPremiumActivityIntentFactory _premiumActivityIntentFactory;
        private ISmsService _smsService;
        /// <summary>
        /// Null or empty means creating a new category; only OnCreate assigns it, so the screen
        /// keeps one mode for its lifetime.
        /// </summary>
        private string _categoryUid;
        /// <summary>
        /// Changed by the type dialog; drives Update, icon lookups and the save call.
        /// </summary>
        private CategoryType _categoryType;
        /// <summary>
        /// Set by OnCurrencyRowClick and read by OnCurrencySelected.
        /// </summary>
        private IReadOnlyDictionary<string, string> _currencies;
        private string _currency;

        /// <summary>
        /// Filled by Cheeseknife.Inject in OnCreate from these layout ids.
        /// </summary>
        [InjectView(Resource.Id.nameEditText)]
        private CustomAutocompleteTextView _nameEditText;
        [InjectView(Resource.Id.amountEditText)]
        private EditText _amountEditText;
        [InjectView(Resource.Id.titleTextView)]
        private TextView _titleTextView;
        [InjectView(Resource.Id.selectIconBtn)]
        private ImageButton _selectIconBtn;
        [InjectView(Resource.Id.selectIconBackgroundImage)]
        private ImageView _selectIconBackgroundImage;
        [InjectView(Resource.Id.topPanel)]
        private FrameLayout _topPanel;
        [InjectView(Resource.Id.currencyRow)]
        private EditCategoryValueRow _currencyRow;
        [InjectView(Resource.Id.categoryTypeRow)]
        private EditCategoryValueRow _categoryTypeRow;
        [InjectView(Resource.Id.iconTextView)]
        private TextView _iconTextView;
        [InjectView(Resource.Id.bankSetupRow)]
        private EditCategoryValueRow _bankSetupRow;
        [InjectView(Resource.Id.considerInBalanceRow)]
        private CheckableRelativeLayout _considerInBalanceRow;
        [InjectView(Resource.Id.considerInBalanceText)]
        private TextView _considerInBalanceText;
        [InjectView(Resource.Id.inBudgetPeriodTextView)]
        private TextView _inBudgetPeriodTextView;

        /// <summary>
        /// Cached user input and chosen icon, written back to the views each time Setup runs.
        /// </summary>
        private string _name = string.Empty;
        private string _amount = "";
        private string _icon = string.Empty;

        /// <summary>
        /// Replaces the action bar with a custom view whose left button closes without a result and
        /// whose right button saves through OnDoneBtnClick; the keyboard stays hidden when the
        /// screen opens.
        /// </summary>
        private void InitToolbar()
        {
            Window.SetSoftInputMode(SoftInput.StateHidden);
            var toolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.toolbar_include);
            
            toolbar.SetContentInsetsRelative(0,0);
            SetSupportActionBar(toolbar);

            var actionBarView = ((LayoutInflater) GetSystemService(LayoutInflaterService))
                .Inflate(Resource.Layout.ActionBarLayoutWithLeftAndRightBtns, null);
            var layoutParams = new AndroidX.AppCompat.Widget.Toolbar.LayoutParams(
                ViewGroup.LayoutParams.MatchParent,
                MultipleScreens.ActionBarHeight);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetCustomView(actionBarView, layoutParams);

            actionBarView.FindViewById<ImageButton>(Resource.Id.leftImageButton)
                .Click += (sender, e) => { Finish(); };
            actionBarView.FindViewById<ImageButton>(Resource.Id.rightImageButton)
                .Click += OnDoneBtnClick;
        }
    }
}
