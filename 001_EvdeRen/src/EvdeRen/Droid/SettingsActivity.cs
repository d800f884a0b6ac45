/*
 * Builds and runs the settings screen. OnCreate fills each row from the settings, currency and SMS
 * services and then attaches click handlers. Each handler either flips a switch together with its
 * stored flag, opens a picker dialog, or starts another activity. Several rows are gated by the
 * license manager: without a license they open the premium screen and show a lock icon instead.
 * The picker callbacks read lists that the matching click handler cached in fields, so a click
 * always has to come before its callback. The _operationInProgress flag blocks back and home
 * navigation while the destructive recalculate-and-resync flow is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Sms;
using EvdeRen.Logic.Services;
using EvdeRen.Droid.Premium;
using EvdeRen.Premium;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Droid.Sms;
using Java.Util;
using Logic.Feed.Snippets;
using Logic.Denomination;
using Logic.EventBus;
using Toolbar = AndroidX.AppCompat.Widget.Toolbar;

namespace EvdeRen.Droid
{
    [Activity(
        Name = "com.torrovan.evderen.material.SettingsActivity",
        LaunchMode = LaunchMode.SingleTop,
        Theme = "@style/ThemeLight",
        ScreenOrientation = ScreenOrientation.Portrait,
        ParentActivity = typeof(MainScreenActivity)
    )]
    [MetaData("android.support.PARENT_ACTIVITY", Value = "com.torrovan.evderen.material.MainScreenActivity")]
    public class SettingsActivity : CustomActivity, DatePickerDialog.IOnDateSetListener
    {
        /// <summary>
        /// Request code for the passcode setup activity. OnActivityResult acts only on results that
        /// carry this code.
        /// </summary>
        private const int EnablePasscodeRequestCode = 3001;

        private ISettingsService _settingsService;
        private ICurrencyService currencyService;
        private IBudgetController budgetController;
        private SettingsValueRow _currencyRow;
        private SettingsValueRow _languageRow;
        private SettingsToggleRow _notificationsRow;
        private SettingsToggleRow _passcodeRow;
        private SettingsToggleRow _passcodeDelayRow;
        private SettingsToggleRow _exportRow;
        private SettingsToggleRow _aboutRow;
        private SettingsValueRow _budgetPeriodRow;
        private SettingsValueRow _budgetStartDateRow;
        private SettingsToggleRow _smsRow;
        private SettingsToggleRow _budgetRow;
        private SettingsToggleRow _coloredExpensesRow;
        private SettingsToggleRow _soundsRow;
        private SettingsToggleRow _dailyReportsRow;
        private SettingsToggleRow _advertisementRow;
        private SettingsToggleRow recalculationRow;
        private SettingsValueRow developerRow;
        private SettingsToggleRow termsOfUseRow;
        private SettingsToggleRow privacyPolicyRow;
        /// <summary>
        /// Filled by OnCurrencyRowClick and read by index in OnCurrencySelected. The dialog index
        /// is mapped back to a currency through this dictionary's enumeration order.
        /// </summary>
        private IReadOnlyDictionary<string, string> _currencies;
        /// <summary>
        /// Cached by OnLanguageRowClick so OnLanguageSelected can turn the chosen index back into a
        /// language key.
        /// </summary>
        private List<KeyValuePair<string, string>> _languages;
        /// <summary>
        /// Filled in OnCreate to label the period row and refreshed in OnBudgetPeriodRowClick.
        /// OnDurationOfPeriodSelected indexes into it, so it must match the array shown in the
        /// dialog.
        /// </summary>
        private List<KeyValuePair<DurationOfPeriod, string>> _durationsOfPeriod;
        private IPromoCardsService promoCardsService;
        private IPremiumActivityIntentFactory _premiumActivityIntentFactory;
        private ILicenseManager _licenseManager;
        private ISmsService smsService;
        /// <summary>
        /// Set by AskRecalculation. It is cleared when the user cancels or when the local-data
        /// resync callback fires. While it is true, OnBackPressed and the home-up item do nothing.
        /// </summary>
        private bool _operationInProgress;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.settings);
            // Must run before the row setup below, because the currency, settings and SMS services
            // it resolves are read there to fill the initial values.
            ResolveDependencies();
            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.Title = Text.Current.Settings;

            TextView mainSubheader = FindViewById<TextView>(Resource.Id.mainSubheader);
            mainSubheader.Text = Text.Current.MainSettingsSection;
            mainSubheader.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");

            TextView timeSubheader = FindViewById<TextView>(Resource.Id.timeSubheader);
            timeSubheader.Text = Text.Current.TimePeriod;
            timeSubheader.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");

            TextView personalSubheader = FindViewById<TextView>(Resource.Id.personalSubheader);
            personalSubheader.Text = Text.Current.Personalization;
            personalSubheader.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");

            TextView helpersSubheader = FindViewById<TextView>(Resource.Id.helpersSubheader);
            helpersSubheader.Text = Text.Current.Helpers;
            helpersSubheader.Typeface = TypeFaces.GetTypeFace(this, "Roboto-Medium.ttf");

            _currencyRow = FindViewById<SettingsValueRow>(Resource.Id.currencyRow);
            _languageRow = FindViewById<SettingsValueRow>(Resource.Id.languageRow);
            _notificationsRow = FindViewById<SettingsToggleRow>(Resource.Id.notificationsRow);
            _passcodeRow = FindViewById<SettingsToggleRow>(Resource.Id.passcodeRow);
            _passcodeDelayRow = FindViewById<SettingsToggleRow>(Resource.Id.passcodeDelayRow);
            _exportRow = FindViewById<SettingsToggleRow>(Resource.Id.exportRow);
            _budgetPeriodRow = FindViewById<SettingsValueRow>(Resource.Id.budgetPeriodRow);
            _budgetStartDateRow = FindViewById<SettingsValueRow>(Resource.Id.budgetStartDateRow);
            _budgetRow = FindViewById<SettingsToggleRow>(Resource.Id.budgetRow);
            _coloredExpensesRow = FindViewById<SettingsToggleRow>(Resource.Id.coloredExpensesRow);
            _soundsRow = FindViewById<SettingsToggleRow>(Resource.Id.soundsRow);
            _dailyReportsRow = FindViewById<SettingsToggleRow>(Resource.Id.dailyReportRow);
            _aboutRow = FindViewById<SettingsToggleRow>(Resource.Id.aboutRow);
            _smsRow = FindViewById<SettingsToggleRow>(Resource.Id.smsRow);
            _advertisementRow = FindViewById<SettingsToggleRow>(Resource.Id.advertirementsRow);
            recalculationRow = FindViewById<SettingsToggleRow>(Resource.Id.recalculationRow);

            // The developer row opens DeveloperActivity, and its header and value are fixed
            // literals rather than localized text.
            developerRow = FindViewById<SettingsValueRow>(Resource.Id.developerRow);
            developerRow.Click += (sender, e) => StartActivity(typeof(DeveloperActivity));
            developerRow.Header = "Developer Console";
            developerRow.Value = "Interesting";

            // Cached here so the period row label below can be looked up from the stored
            // DurationOfPeriod.
            _durationsOfPeriod = ValuesHelper.GetDurationsOfPeriod();

            _currencyRow.Header = Text.Current.MainCurrency;
            _currencyRow.Value = currencyService.DefaultCurrencyCode;
            _currencyRow.SetIcon(Resource.Drawable.settings_wide_currency);

            _languageRow.Header = Text.Current.Language;
            _languageRow.Value = Text.GetLanguageName(_settingsService.ApplicationLanguage);
            _languageRow.SetIcon(Resource.Drawable.settings_wide_local);

            _notificationsRow.Header = Text.Current.Notifications;
            _notificationsRow.Checked = _settingsService.NotificationsEnabled;
            _notificationsRow.SetIcon(Resource.Drawable.settings_wide_notification);

            _passcodeRow.Header = Text.Current.Password;
            // The passcode switch reflects whether a non-empty passcode is stored, not a separate
            // enabled flag.
            _passcodeRow.Checked = !string.IsNullOrEmpty(_settingsService.PasscodeValue);
            _passcodeRow.SetIcon(Resource.Drawable.settings_wide_password);

            _passcodeDelayRow.Header = Text.Current.PasscodeDelay;
            _passcodeDelayRow.Checked = _settingsService.PasscodeDelayEnabled;
            _passcodeDelayRow.SetIcon(Resource.Drawable.settings_wide_clock);
            // The delay option only makes sense with a passcode, so the row is hidden when the
            // passcode switch is off. UpdateRowsVisibility repeats this on every resume.
            _passcodeDelayRow.Visibility = _passcodeRow.Checked ? ViewStates.Visible : ViewStates.Gone;

            _exportRow.Header = Text.Current.Export;
            _exportRow.SetSwitchVisibility(false);
            _exportRow.SetIcon(Resource.Drawable.settings_wide_export);

            _aboutRow.Header = Text.Current.About;
            _aboutRow.SetSwitchVisibility(false);
            _aboutRow.HideSeparator();
            _aboutRow.Visibility = ViewStates.Gone;

            var imageView = new ImageView(this);
            imageView.SetPadding(0, 0, MultipleScreens.DpToPx(20), 0);

            var layoutParams = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            layoutParams.AddRule(LayoutRules.CenterVertical);
            imageView.LayoutParameters = layoutParams;
            imageView.SetBackgroundDrawable(Resources.GetDrawable(Resource.Drawable.settings_wide_info));

            _smsRow.Header = Text.Current.SmsSettingsTitle;
            _smsRow.SetIcon(Resource.Drawable.settings_wide_sms);
            // The SMS row appears only when the SMS service reports the feature as available for
            // the device's default locale language.
            _smsRow.Visibility = smsService.IsSmsFeatureAvailable(Locale.Default.Language) ? ViewStates.Visible : ViewStates.Gone;
            _smsRow.SetSwitchVisibility(false);

            _budgetPeriodRow.Header = Text.Current.TimePeriod;
            // List.Find returns a default KeyValuePair when no entry matches the stored duration,
            // so the row value would be null and show empty.
            _budgetPeriodRow.Value = _durationsOfPeriod
                .Find(pair => pair.Key == _settingsService.DurationOfPeriod)
                .Value;
            _budgetPeriodRow.SetIcon(Resource.Drawable.settings_wide_clock);

            _budgetStartDateRow.Header = Text.Current.Start;
            // Dates are shown through ToShortDateStringCultured, the same formatting OnDateSet
            // uses when the date changes.
            _budgetStartDateRow.Value = _settingsService.PeriodStartsAt.ToShortDateStringCultured();
            _budgetStartDateRow.HideSeparator();
            _budgetStartDateRow.SetIcon(Resource.Drawable.settings_wide_date);

            _budgetRow.Header = Text.Current.ShowBudget;
            _budgetRow.Checked = _settingsService.ShowBudgettingValuesInMainScreen;
            _budgetRow.SetIcon(Resource.Drawable.settings_wide_budget);

            _coloredExpensesRow.Header = Text.Current.ColoredExpenses;
            _coloredExpensesRow.Checked = _settingsService.ColoredExpensesEnabled;
            _coloredExpensesRow.SetIcon(Resource.Drawable.settings_wide_colored);

            _soundsRow.Header = Text.Current.Sounds;
            _soundsRow.Checked = _settingsService.SoundsEnabled;
            _soundsRow.SetIcon(Resource.Drawable.settings_wide_sounds);

            _dailyReportsRow.Header = Text.Current.DailyReports;
            _dailyReportsRow.Checked = _settingsService.DailyReportsEnabled;
            _dailyReportsRow.SetIcon(Resource.Drawable.settings_wide_daily_reports);

            _advertisementRow.Header = Text.Current.BankOffersSettings;
            // Checked means ads are shown, which is the inverse of the stored HideAds flag.
            // OnAdRowClick keeps the two in step by flipping both.
            _advertisementRow.Checked = !_settingsService.HideAds;
            _advertisementRow.SetIcon(Resource.Drawable.settings_wide_banners);
            _advertisementRow.HideSeparator();

            recalculationRow.Header = Text.Current.RecalculateButton;
            recalculationRow.SetSwitchVisibility(false);
            recalculationRow.SetIcon(Resource.Drawable.settings_wide_recalculate);


            // The toggle handlers flip the row and invert the stored flag separately. This keeps
            // the two in sync only because both start from the same value set above.
            _currencyRow.Click += OnCurrencyRowClick;
            _languageRow.Click += OnLanguageRowClick;
            _notificationsRow.Click += OnNotificationsRowClick;
            _passcodeRow.Click += OnPasscodeRowClick;
            _passcodeDelayRow.Click += OnPasscodeDelayRowClick;
            _exportRow.Click += OnExportRowClick;
            _aboutRow.Click += OnAboutRowClick;
            _budgetPeriodRow.Click += OnBudgetPeriodRowClick;
            _budgetStartDateRow.Click += OnBudgetStartRowClick;
            _smsRow.Click += OnSmsRowClick;
            _budgetRow.Click += OnBudgetRowClick;
            _coloredExpensesRow.Click += OnColoredExpensesRowClick;
            _soundsRow.Click += OnSoundsRowClick;
            _dailyReportsRow.Click += OnDailyReportsRowClick;
            _advertisementRow.Click += OnAdRowClick;
            recalculationRow.Click += OnRecalculationRowClick;
            // A long press on the personalization subheader opens the debug activity.
            personalSubheader.LongClick += OnPersonalSubheaderLongClick;

            // The terms and privacy rows show neither a switch nor an icon; tapping them opens a
            // localized URL.
            termsOfUseRow = FindViewById<SettingsToggleRow>(Resource.Id.termsOfUseRow);
            termsOfUseRow.Header = Text.Current.TermsOfUse;
            termsOfUseRow.SetSwitchVisibility(false);
            termsOfUseRow.Click += OnTermsRowClick;
            termsOfUseRow.SetIconVisibility(false);

            privacyPolicyRow = FindViewById<SettingsToggleRow>(Resource.Id.privacyPolicyRow);
            privacyPolicyRow.Header = Text.Current.PrivacyPolicy;
            privacyPolicyRow.SetSwitchVisibility(false);
            privacyPolicyRow.Click += OnPrivacyRowClick;
            privacyPolicyRow.SetIconVisibility(false);
        }

        /// <summary>
        /// Resolves the services the handlers share from the IoC container. OnCreate calls this
        /// before any row reads a service.
        /// </summary>
        private void ResolveDependencies()
        {
            _settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            promoCardsService = IoCContainer.Container.Resolve<IPromoCardsService>();
            _licenseManager = IoCContainer.Container.Resolve<ILicenseManager>();
            currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            budgetController = IoCContainer.Container.Resolve<IBudgetController>();
            smsService = IoCContainer.Container.Resolve<ISmsService>();
            _premiumActivityIntentFactory = IoCContainer.Container.Resolve<IPremiumActivityIntentFactory>();
        }

        /// <summary>
        /// Refreshing on resume updates lock icons after the user returns from the premium screen,
        /// and passcode delay visibility after returning from passcode setup.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            UpdateLockVisibility();
            UpdateRowsVisibility();
        }

        private void UpdateRowsVisibility()
        {
            _passcodeDelayRow.Visibility = _passcodeRow.Checked ? ViewStates.Visible : ViewStates.Gone;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Android.Resource.Id.Home)
            {
                // Returning true consumes the home-up tap during recalculation, so navigation to
                // the declared parent activity does not happen. Otherwise the base class handles
                // it.
                return _operationInProgress || base.OnOptionsItemSelected(item);
            }
            return base.OnOptionsItemSelected(item);
        }

        private void UpdateLockVisibility()
        {
            // Resolves the license manager again rather than using the cached field, and reads
            // HasLicense fresh on each resume.
            var isLocked = !IoCContainer.Container.Resolve<ILicenseManager>().HasLicense;
            _exportRow.UpdateLockIconVisibility(isLocked);
            _budgetPeriodRow.UpdateLockIconVisibility(isLocked);
            _budgetStartDateRow.UpdateLockIconVisibility(isLocked);
            _advertisementRow.UpdateLockIconVisibility(isLocked);
            recalculationRow.UpdateLockIconVisibility(isLocked);
        }

        private void OnCurrencyRowClick(object sender, EventArgs e)
        {
            // When ClickHelper reports a fast repeat click, the handler exits without opening a
            // second dialog.
            if (ClickHelper.PreventFastDoubleClick(sender)) return;

            var currency = currencyService.DefaultCurrencyCode;
            // Currency names are fetched on each click and kept in _currencies, so the callback
            // can map the selected index back to a currency code.
            _currencies = IoCContainer.Container.Resolve<IMobileCurrencyRateService>().Names;

            // The item array is only sized to the number of currencies. The checked index comes
            // from matching the current default code against _currencies.
            DialogHelper.ShowDialog(this,
                    Text.Current.ChooseCurrency,
                    new string[_currencies.Count],
                    DialogHelper.GetCheckedIndex(_currencies, currency),
                    DialogTypeEnum.Currency,
                    "",
                    "",
                    "",
                    OnCurrencySelected
                );
        }

        private void OnLanguageRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;
            var langugage = _settingsService.ApplicationLanguage;

            _languages = ValuesHelper.GetLanguages();
            var languages = ValuesHelper.GetLanguagesArray();
            // FindIndex gives -1 when the stored language is not in the list, so the dialog opens
            // without a preselected item.
            var index = _languages.FindIndex(lang => lang.Key == langugage);

            DialogHelper.ShowOptionDialogWithoutButtons(
                this,
                Text.Current.Language,
                languages,
                index,
                OnLanguageSelected
            );
        }

        /// <summary>
        /// This handler has no double-click guard. It flips the visible switch and then inverts the
        /// stored notifications flag.
        /// </summary>
        private void OnNotificationsRowClick(object sender, EventArgs e)
        {
            _notificationsRow.Toggle();
            _settingsService.NotificationsEnabled = !_settingsService.NotificationsEnabled;
        }

        private void OnPasscodeRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;

            var intent = new Intent(this, typeof(SetupPasscodeActivity));
            // The passcode_on extra tells the setup activity whether a passcode currently exists.
            // The outcome returns through OnActivityResult with EnablePasscodeRequestCode.
            intent.PutExtra("passcode_on", !string.IsNullOrEmpty(_settingsService.PasscodeValue));
            StartActivityForResult(intent, EnablePasscodeRequestCode);
        }

        private void OnPasscodeDelayRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;
            _passcodeDelayRow.Toggle();
            _settingsService.PasscodeDelayEnabled = !_settingsService.PasscodeDelayEnabled;
        }

        private void OnAboutRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;
            StartActivity(typeof(AboutActivity));
        }

        private void OnExportRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;

            // Licensed users get an analytics event and the export activity. Everyone else is sent
            // to the premium screen tagged with the import/export source.
            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                IoCContainer.Container.Resolve<IAnalyticsService>().LogEvent(EvdeRen.Logic.AnalyticEventEnum.Exported);
                StartActivity(typeof(Activities.SettingsScreen.ExportActivity));
                return;
            }

            var premiumIntent = _premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.ImportExport);
            StartActivity(premiumIntent);
        }

        private void OnSmsRowClick(object sender, EventArgs e)
        {
            var intent = new Intent(this, typeof(SmsSettingsActivity));
            StartActivity(intent);
        }

        private void OnBudgetPeriodRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender)) return;

            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                // The durations list is rebuilt right before the dialog opens, so the index passed
                // to OnDurationOfPeriodSelected refers to the same ordering.
                _durationsOfPeriod = ValuesHelper.GetDurationsOfPeriod();
                var durations = ValuesHelper.GetDurationsOfPeriodArray();
                var index = _durationsOfPeriod.FindIndex(per => per.Key == _settingsService.DurationOfPeriod);

                DialogHelper.ShowOptionDialogWithoutButtons(this, Text.Current.TimePeriod, durations, index, OnDurationOfPeriodSelected);
                return;
            }
            var premiumIntent = _premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.BudgetPeriodSetting);
            StartActivity(premiumIntent);
        }

        private void OnBudgetStartRowClick(object sender, EventArgs e)
        {
            // Here the license check comes before the double-click guard. An unlicensed click
            // always goes to the premium screen.
            if (IoCContainer.Container.Resolve<ILicenseManager>().HasLicense)
            {
                if (ClickHelper.PreventFastDoubleClick(sender))
                {
                    return;
                }

                var startsAt = _settingsService.PeriodStartsAt;

                // DatePickerDialog months are zero-based, so the month is shifted down by one. For
                // 15 March, year/2/15 is passed, and OnDateSet adds the one back. This activity is
                // the date-set listener.
                var dialog = new DatePickerDialog(this, Resource.Style.HiddenDialogStyle, this, startsAt.Year, startsAt.Month - 1,
                    startsAt.Day);
                dialog.Show();
                return;
            }

            var premiumIntent = _premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.BudgetPeriodSetting);
            StartActivity(premiumIntent);
        }

        private void OnBudgetRowClick(object sender, EventArgs e)
        {
            // The switch is toggled first and then compared with the stored setting. Only on a
            // difference is the application controller asked to change budget visibility; this
            // handler does not write the setting itself.
            _budgetRow.Toggle();
            if (_budgetRow.Checked == _settingsService.ShowBudgettingValuesInMainScreen)
            {
                return;
            }

            IoCContainer.Container.Resolve<IApplicationController>().ChangeBudgetVisibility(_budgetRow.Checked);
        }

        private void OnColoredExpensesRowClick(object sender, EventArgs e)
        {
            _coloredExpensesRow.Toggle();
            // After flipping the colored-expenses flag, the main screen is redrawn immediately if
            // it currently exists.
            _settingsService.ColoredExpensesEnabled = !_settingsService.ColoredExpensesEnabled;
            if (MainScreenActivity.Current != null)
            {
                MainScreenActivity.Current.Update();
            }
        }

        private void OnSoundsRowClick(object sender, EventArgs e)
        {
            _soundsRow.Toggle();
            _settingsService.SoundsEnabled = !_settingsService.SoundsEnabled;
        }

        private void OnDailyReportsRowClick(object sender, EventArgs e)
        {
            _dailyReportsRow.Toggle();
            _settingsService.DailyReportsEnabled = !_settingsService.DailyReportsEnabled;
        }

        /// <summary>
        /// Opens the debug activity from the long press wired in OnCreate.
        /// </summary>
        private void OnPersonalSubheaderLongClick(object sender, View.LongClickEventArgs e)
        {
            StartActivity(typeof(Activities.SettingsScreen.DebugActivity));
        }

        private void OnRecalculationRowClick(object sender, EventArgs e)
        {
            if (ClickHelper.PreventFastDoubleClick(sender))
            {
                return;
            }

            // Recalculation needs a license and a sync email. Without a license the premium pitch
            // is shown; without an email the handler simply returns.
            if (!_licenseManager.HasLicense)
            {
                ShowPremiumPitch();
                return;
            }

            if (string.IsNullOrEmpty(_settingsService.EmailForSync))
            {
                return;
            }

            // Pending local changes are synchronized first, so they are not lost when
            // AskRecalculation deletes local data and re-downloads.
            if (!_settingsService.AllChangesSynchronized)
            {
                var progress = DialogHelper.ShowProgress(this, Text.Current.SyncInProgress, false);

                IoCContainer.Container.Resolve<ISynchronizationService>().Synchronize(args =>
                {
                    // A successful sync with a response goes straight to the recalculation prompt.
                    // Any other outcome shows an alert that lets the user continue anyway.
                    if (args.Result == Proto.Result.Success && args.HasResponse)
                    {
                        DialogHelper.DismissProgress(progress);
                        AskRecalculation();
                        return;
                    }

                    DialogHelper.ShowAlert(this, Text.Current.SyncLogoutRetry, "", Text.Current.LogoutContinue,
                        Text.Current.CancelButton, "",
                        (action) =>
                        {
                            // Only OK continues to the prompt. In both branches the sync progress
                            // dialog is dismissed after the choice, so it stays up underneath the
                            // prompt on the OK path.
                            if (action == ActionButtonEnum.Ok)
                            {
                                AskRecalculation();
                            }

                            DialogHelper.DismissProgress(progress);
                        });
                });
            }
            else
            {
                AskRecalculation();
            }
        }

        private void OnAdRowClick(object sender, EventArgs e)
        {
            // This handler has no double-click guard. Unlicensed users get the premium pitch and
            // the switch stays unchanged.
            if (!_licenseManager.HasLicense)
            {
                ShowPremiumPitch();
                return;
            }

            _advertisementRow.Toggle();
            _settingsService.HideAds = !_settingsService.HideAds;
            // The promo card service is told the new HideAds value so it can show or hide cards to
            // match.
            promoCardsService.UpdateCardsVisibility(_settingsService.HideAds);
        }

        /// <summary>
        /// Shared by the recalculation and advertisement rows, and both pass the
        /// multiple-currencies screen source.
        /// </summary>
        private void ShowPremiumPitch()
        {
            var premiumIntent = _premiumActivityIntentFactory.Create(this, PremiumFromScreenEnum.MultipleCurrencies);
            StartActivity(premiumIntent);
        }

        private void AskRecalculation()
        {
            // Set before the confirmation is shown, so back and home stay blocked for the whole
            // span of the prompt and the resync that may follow.
            _operationInProgress = true;
            DialogHelper.ShowAlert(
                this,
                Text.Current.ResyncWarning,
                "",
                Text.Current.AlertOK,
                Text.Current.CancelButton,
                "",
                action =>
                {
                    if (action == ActionButtonEnum.Ok)
                    {
                        var progress = DialogHelper.ShowProgress(this, Text.Current.SyncInProgress, false);
                        // After OK, local data is deleted and synchronized again. The completion
                        // callback clears the flag, runs the BYR-to-BYN denomination conversion if
                        // needed, refreshes the main screen through the event bus, and dismisses
                        // the progress dialog.
                        IoCContainer.Container.Resolve<ISynchronizationService>().DeleteLocalDataAndSync(arg =>
                        {
                            _operationInProgress = false;
                            IoCContainer.Container.Resolve<IDenominationManager>().ConvertByrToBynIfNeeded();
                            IoCContainer.Container.Resolve<IEventBus>().UpdateMainScreen();
                            DialogHelper.DismissProgress(progress);
                        }, true);
                        return;
                    }

                    // On cancel the flag is cleared at once, so navigation works again.
                    _operationInProgress = false;
                });
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Only a successful passcode setup result counts. The switch is re-read from the
            // stored passcode, and the delay option is reset both in storage and on screen. Its
            // visibility follows in OnResume.
            if (requestCode == EnablePasscodeRequestCode && resultCode == Result.Ok)
            {
                _passcodeRow.Checked = !string.IsNullOrEmpty(_settingsService.PasscodeValue);
                _settingsService.PasscodeDelayEnabled = false;
                _passcodeDelayRow.Checked = false;
            }
        }

        public override void OnBackPressed()
        {
            // The back press is swallowed while recalculation is running, so the screen cannot be
            // left mid-operation.
            if (_operationInProgress)
            {
                return;
            }

            base.OnBackPressed();
        }

        public void OnDateSet(DatePicker dialog, int year, int month, int day)
        {
            // The picker reports a zero-based month, hence the plus one. The result has no time
            // part, so it can be compared with midnight dates.
            var newDate = new DateTime(year, month + 1, day);

            // Future dates are clamped to today's date. Picking a date next week stores today
            // instead, and the row shows today.
            if (newDate > DateTime.Now)
            {
                newDate = DateTime.Now.Date;
            }

            // The label is updated even when the date is unchanged.
            _budgetStartDateRow.Value = newDate.ToShortDateStringCultured();

            // Only a real change is saved. The settings are then marked unsynchronized and the
            // budget controller recalculates the periodized limits.
            if (newDate != _settingsService.PeriodStartsAt)
            {
                _settingsService.PeriodStartsAt = newDate;
                _settingsService.AllSettingsSynchronized = false;
                budgetController.RecalculatePeriodizedLimits();
            }
        }

        private void OnDurationOfPeriodSelected(string tag, int index)
        {
            // An index of -1 is ignored. Otherwise nothing happens unless the chosen duration
            // differs from the stored one.
            if (index != -1)
            {
                if (_durationsOfPeriod.ElementAt(index).Key != _settingsService.DurationOfPeriod)
                {
                    _budgetPeriodRow.Value = _durationsOfPeriod.ElementAt(index).Value;
                    // The new duration is stored and the settings are marked unsynchronized before
                    // the period limits are recalculated, matching the order used in OnDateSet.
                    _settingsService.DurationOfPeriod = _durationsOfPeriod.ElementAt(index).Key;
                    _settingsService.AllSettingsSynchronized = false;
                    budgetController.RecalculatePeriodizedLimits();
                }
            }
        }

        private void OnCurrencySelected(string dialogTag, int index)
        {
            // The index refers to the _currencies snapshot taken in OnCurrencyRowClick. Choosing
            // the current default currency returns without changes.
            var currency = _currencies.ElementAt(index);

            if (currency.Key == currencyService.DefaultCurrencyCode)
            {
                return;
            }

            // The label combines name and code. A Value of "Euro" with Key "EUR" shows as "Euro
            // (EUR)".
            _currencyRow.Value = $"{currency.Value} ({currency.Key})";

            // The base currency change runs through DoSomethingWithProgressAsync with a saving
            // message. The main screen is only flagged to update later, not redrawn here.
            DoSomethingWithProgressAsync(() =>
            {
                IoCContainer.Container.Resolve<IBudgetController>().ChangeBaseCurrency(currency.Key);
                if (MainScreenActivity.Current != null)
                {
                    MainScreenActivity.Current.SetNeedUpdate();
                }
            }, Text.Current.SavingChanges);
        }

        private void OnLanguageSelected(string tag, int index)
        {
            // The index refers to the _languages list cached by OnLanguageRowClick. Reselecting
            // the current language does nothing.
            var language = _languages.ElementAt(index);

            if (language.Key == _settingsService.ApplicationLanguage)
            {
                return;
            }

            _settingsService.ApplicationLanguage = language.Key;
            _languageRow.Value = language.Value;
            // The new language is stored immediately and existing promo cards are removed.
            promoCardsService.RemovePromoCards();

            // The "default" key is passed to Text.GetLanguage as null. The restart notice is
            // therefore shown in the newly chosen language, not the current one.
            string languageIdToCheck = language.Key == "default" ? null : language.Key;

            DialogHelper.ShowOkAlert(this, Text.GetLanguage(languageIdToCheck).RestartApplicationToChangeLanguage, "");
        }

        private void OnTermsRowClick(object sender, EventArgs e)
        {
            // The localized terms URL is opened with an ACTION_VIEW intent, so the system picks
            // the app that displays it.
            var adress = Android.Net.Uri.Parse(Text.Current.TermsOfUseUrl);
            var intent = new Intent(Intent.ActionView, adress);
            StartActivity(intent);
        }

        private void OnPrivacyRowClick(object sender, EventArgs e)
        {
            // The privacy policy uses the same ACTION_VIEW approach with its own localized URL.
            var adress = Android.Net.Uri.Parse(Text.Current.PrivacyPolicyUrl);
            var intent = new Intent(Intent.ActionView, adress);
            StartActivity(intent);
        }
    }
}
