/*
 * Stores the app's user settings and flags in ISettingsStorage, converting each type to a storage
 * form. Bools become the strings "1" and "0", dates their Ticks in a long, ints and longs go in
 * directly, and the period enum and currency rates go in as invariant text. A few getters create a
 * value on first read and persist it (PeriodStartsAt, CurrencyId, DeviceUid), so reading can
 * write. Some setters raise a change event after writing, so handlers see the new value. Whether
 * migration is needed is decided by comparing the stored CurrentLogicVersion with a compiled-in
 * constant.
 */
using System;
using System.Globalization;
using System.Linq;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic
{
    public class SettingsService : ISettingsService
    {
        /// <summary>
        /// NeedMakeMigrate compares the stored CurrentLogicVersion with this constant: a stored 64
        /// means migration is pending, while 65 or more means none is.
        /// </summary>
        public const int LastLogicVersionNumber = 65;
        /// <summary>
        /// Exposed through LastPlatformVersion; nothing in this class compares it with
        /// CurrentPlatformVersion.
        /// </summary>
        public const int LastPlatformVersionNumber = 1;

        /// <summary>
        /// Marker returned by ApplicationLanguage when no language is stored, so callers can tell
        /// an unset choice from a real one.
        /// </summary>
        private const string DefaultLanguage = "default";
        /// <summary>
        /// Fallback for SystemCurrencyIsoCode when the current region cannot be resolved or its
        /// currency symbol is rejected.
        /// </summary>
        private const string DefaultCurrency = "USD";
        /// <summary>
        /// Each prefix is joined with a currency code or partner name to give one key per item; for
        /// example, "CurrencyRate_" plus "EUR" gives "CurrencyRate_EUR".
        /// </summary>
        private const string CurrencyRatePrefix = "CurrencyRate_";
        private const string PartnerAvailablePrefix = "PartnerOfferAvailable_";
        private const string PartnerAcceptedPrefix = "PartnerOfferAccepted_";

        /// <summary>
        /// Every setting in this class shares this one store, so key strings must stay distinct
        /// across all properties and prefixes.
        /// </summary>
        private readonly ISettingsStorage storage;

        public SettingsService(ISettingsStorage storage)
        {
            this.storage = storage;
        }

        /// <summary>
        /// Starting each event with an empty delegate lets setters raise it without a null check,
        /// even when nobody has subscribed.
        /// </summary>
        public event Action ColoredExpensesChanged = delegate { };

        public event Action UserStateChanged = delegate { };

        public event Action ShowBannerChanged = delegate { };

        public event Action IncomeModeChanged = delegate { };

        public bool NeedMakeMigrate
        {
            // A stored 64 against 65 is true; once 65 is written to CurrentLogicVersion it becomes
            // false.
            get { return CurrentLogicVersion < LastLogicVersion; }
        }

        public string AppVersion
        {
            // Read from the version compiled into this assembly rather than from storage, so it
            // changes only with a new build.
            get { return typeof(SettingsService).Assembly.GetName().Version.ToString(); }
        }

        public int LastLogicVersion
        {
            get { return LastLogicVersionNumber; }
        }

        public int LastPlatformVersion
        {
            get { return LastPlatformVersionNumber; }
        }

        public DurationOfPeriod DurationOfPeriod
        {
            get
            {
                var value = storage.GetString("DurationOfPeriod");
                int result;
                // The enum is stored as integer text; a missing or non-numeric value falls back to
                // Month.
                return int.TryParse(value, out result) ? (DurationOfPeriod)result : DurationOfPeriod.Month;
            }
            // Written with the invariant culture so that the getter's int.TryParse reads it back
            // unchanged.
            set { storage.SetString("DurationOfPeriod", ((int)value).ToString(CultureInfo.InvariantCulture)); }
        }

        public DateTime PeriodStartsAt
        {
            get
            {
                var value = GetDate("PeriodStartsAt");
                // MinValue means unset, as GetDate returns it for no usable ticks. The first read
                // stores the first day of the current local month, so later reads return that same
                // date even after the month changes.
                if (value == DateTime.MinValue)
                {
                    var now = DateTime.Now;
                    value = new DateTime(now.Year, now.Month, 1);
                    SetDate("PeriodStartsAt", value);
                }
                return value;
            }
            // The time of day is dropped on write, so only the calendar date is kept.
            set { SetDate("PeriodStartsAt", value.Date); }
        }

        public DateTime GetDefaultPeriodStartsAt()
        {
            var start = PeriodStartsAt;
            // Returns day 1 of PeriodStartsAt's month, so a start on the 15th yields the 1st of
            // that month; reading it may also persist the initial PeriodStartsAt.
            return new DateTime(start.Year, start.Month, 1);
        }

        public bool ColoredExpensesEnabled
        {
            get { return GetBool("ColoredExpensesEnabled", true); }
            set
            {
                SetBool("ColoredExpensesEnabled", value);
                // Raised after the write, so a handler that reads ColoredExpensesEnabled sees the
                // new value.
                ColoredExpensesChanged();
            }
        }

        public bool HideAds
        {
            get { return GetBool("HideAds", false); }
            set
            {
                SetBool("HideAds", value);
                // ShowBannerChanged fires on every write, even when HideAds already held that
                // value.
                ShowBannerChanged();
            }
        }

        public bool IncomePanelModeOff
        {
            get { return GetBool("IncomePanelModeOff", false); }
            set
            {
                SetBool("IncomePanelModeOff", value);
                // IncomeModeChanged follows the write, so handlers read the updated mode.
                IncomeModeChanged();
            }
        }

        public string EmailForSync
        {
            get { return storage.GetString("EmailForSync"); }
            set
            {
                storage.SetString("EmailForSync", value);
                // UserStateChanged is raised on every set, whether or not the value changed;
                // SessionKeyForSync raises the same event.
                UserStateChanged();
            }
        }

        public string SessionKeyForSync
        {
            get { return storage.GetString("SessionKeyForSync"); }
            set
            {
                storage.SetString("SessionKeyForSync", value);
                UserStateChanged();
            }
        }

        public BudgetType BudgetType
        {
            // No default is applied: whatever GetInt returns for this key is cast to BudgetType as
            // is.
            get { return (BudgetType)storage.GetInt("BudgetType"); }
            set { storage.SetInt("BudgetType", (int)value); }
        }

        public string ApplicationLanguage
        {
            // A null stored value reads as "default", so callers compare against that marker
            // instead of null.
            get { return storage.GetString("ApplicationLanguage") ?? DefaultLanguage; }
            set { storage.SetString("ApplicationLanguage", value); }
        }

        public string SystemLanguage
        {
            // Taken from the Java locale of the platform, not from .NET's CultureInfo, which
            // SystemCurrencyIsoCode uses instead.
            get { return Java.Util.Locale.Default.Language; }
        }

        public string CurrencyId
        {
            // When nothing is stored, the assignment inside the getter persists the system
            // currency, so the first read fixes the currency even if the locale changes later.
            get { return storage.GetString("CurrencyId") ?? (CurrencyId = SystemCurrencyIsoCode); }
            set { storage.SetString("CurrencyId", value); }
        }

        public string SystemCurrencyIsoCode
        {
            get
            {
                try
                {
                    // RegionInfo throws ArgumentException for a culture name it cannot map to a
                    // region, such as a neutral culture; that path returns USD.
                    var symbol = new RegionInfo(CultureInfo.CurrentCulture.Name).ISOCurrencySymbol;
                    // A symbol that is not exactly three characters, or is "XDR", falls back to
                    // USD.
                    return symbol.Length == 3 && symbol != "XDR" ? symbol : DefaultCurrency;
                }
                catch (ArgumentException)
                {
                    return DefaultCurrency;
                }
            }
        }

        public string DeviceUid
        {
            get
            {
                var uid = storage.GetString("DeviceUid");
                // An empty string counts as missing, the same as null. The id is read back from
                // storage after ResetDeviceUid so that the caller gets exactly what was stored.
                if (string.IsNullOrEmpty(uid))
                {
                    ResetDeviceUid();
                    uid = storage.GetString("DeviceUid");
                }
                return uid;
            }
        }

        public void ResetDeviceUid()
        {
            // Overwrites any existing id with a fresh GUID; DeviceUid returns the new one from
            // then on.
            storage.SetString("DeviceUid", Guid.NewGuid().ToString());
        }

        public DateTime LocalSyncDate
        {
            // A negative stored timestamp is clamped to zero, giving DateTime.MinValue instead of
            // a constructor exception.
            get { return new DateTime(Math.Max(0, LocalSyncTimestamp)); }
        }

        public DateTime ServerSyncDate
        {
            // The same clamping as LocalSyncDate, applied to ServerSyncTimestamp.
            get { return new DateTime(Math.Max(0, ServerSyncTimestamp)); }
        }

        public OperatingSystemType OperatingSystem
        {
            // A fixed value; this class also reads the Java locale, so it runs only on Android.
            get { return OperatingSystemType.Android; }
        }

        public string[] Profiles
        {
            // A null array becomes empty, and null or empty entries are dropped on read, so {"a",
            // "", null} reads as {"a"}.
            get { return (storage.GetStringArray("Profiles") ?? new string[0]).Where(p => !string.IsNullOrEmpty(p)).ToArray(); }
            // A null value is stored as an empty array, so the getter's null branch is only a
            // guard.
            set { storage.SetStringArray("Profiles", value ?? new string[0]); }
        }

        public void SaveCurrency(string currencyCode, decimal value)
        {
            // The invariant culture keeps the decimal point as '.', so 1.25 is stored as "1.25"
            // and parses back even where the culture uses a comma.
            storage.SetString(CurrencyRatePrefix + currencyCode, value.ToString(CultureInfo.InvariantCulture));
        }

        public bool TryGetCurrency(string currencyCode, out decimal value)
        {
            value = 0;
            var stored = storage.GetString(CurrencyRatePrefix + currencyCode);
            // Returns false with value 0 when nothing is stored or the text does not parse. An
            // explicitly stored rate of 0 returns true with 0.
            return stored != null && decimal.TryParse(stored, NumberStyles.Number, CultureInfo.InvariantCulture, out value);
        }

        public void SetPartnersOfferAvailability(string partnerName, bool isAvailable)
        {
            // Availability and acceptance use separate key prefixes, so marking an offer accepted
            // leaves its availability flag as it was.
            SetBool(PartnerAvailablePrefix + partnerName, isAvailable);
        }

        public bool GetPartnersOfferAvailability(string partnerName)
        {
            return GetBool(PartnerAvailablePrefix + partnerName, false);
        }

        public bool IsPartnersOfferAccepted(string partnerName)
        {
            return GetBool(PartnerAcceptedPrefix + partnerName, false);
        }

        public void PartnersOfferAccepted(string partnerName)
        {
            SetBool(PartnerAcceptedPrefix + partnerName, true);
        }

        public void NeedShowGuides()
        {
            // Re-arms the twelve show and glow flags below and clears LogExpenseTutorialShown,
            // each as a separate storage write. The tutorial "Finished" flags are left untouched.
            NeedShowTransactionTutorial = true;
            NeedShowEditCategoriesTutorial = true;
            NeedShowIncomeTutorial = true;
            NeedShowAccountEditTutorial = true;
            NeedShowOnboardingPopup = true;
            NeedShowHandAnimation = true;
            NeedShowDayStatisticsDemo = true;
            NeedShowMonthStatisticsDemo = true;
            NeedShowYearStatisticsDemo = true;
            NeedGlowAddExpenseButton = true;
            NeedGlowDefaultAccount = true;
            NeedGlowIncomeArrow = true;
            LogExpenseTutorialShown = false;
        }

        public string TrialPaymentTransactionReceipt
        {
            get { return storage.GetString("TrialPaymentTransactionReceipt"); }
            set { storage.SetString("TrialPaymentTransactionReceipt", value); }
        }

        public int TrialInappType
        {
            // A raw integer from storage; no default of its own is applied here.
            get { return storage.GetInt("TrialInappType"); }
            set { storage.SetInt("TrialInappType", value); }
        }

        public bool IsTrialSubscription
        {
            get { return GetBool("IsTrialSubscription", false); }
            set { SetBool("IsTrialSubscription", value); }
        }

        public DateTime TrialExpiredDate
        {
            // Reads DateTime.MinValue until a date is set, because GetDate maps missing or
            // out-of-range ticks to MinValue.
            get { return GetDate("TrialExpiredDate"); }
            set { SetDate("TrialExpiredDate", value); }
        }

        public int PasscodeDelaySeconds
        {
            get { return storage.GetInt("PasscodeDelaySeconds"); }
            set { storage.SetInt("PasscodeDelaySeconds", value); }
        }

        public DateTime EnteringBackgroundDate
        {
            get { return GetDate("EnteringBackgroundDate"); }
            // Kept as Ticks only, so a value written as UTC reads back with
            // DateTimeKind.Unspecified.
            set { SetDate("EnteringBackgroundDate", value); }
        }

        public bool LogExpenseTutorialShown
        {
            get { return GetBool("LogExpenseTutorialShown", false); }
            // NeedShowGuides resets this to false while it re-arms the tutorial flags.
            set { SetBool("LogExpenseTutorialShown", value); }
        }

        public bool LargeFonts
        {
            get { return GetBool("LargeFonts", false); }
            set { SetBool("LargeFonts", value); }
        }

        public bool NotificationFinanceSummaryShown
        {
            get { return GetBool("NotificationFinanceSummaryShown", false); }
            set { SetBool("NotificationFinanceSummaryShown", value); }
        }

        public bool OnboardingDelayed
        {
            get { return GetBool("OnboardingDelayed", false); }
            set { SetBool("OnboardingDelayed", value); }
        }

        public string PendingNotifications
        {
            get { return storage.GetString("PendingNotifications"); }
            set { storage.SetString("PendingNotifications", value); }
        }

        public string PendingNotificationsRequestCodes
        {
            get { return storage.GetString("PendingNotificationsRequestCodes"); }
            set { storage.SetString("PendingNotificationsRequestCodes", value); }
        }

        public string ViewToShow
        {
            get { return storage.GetString("ViewToShow"); }
            set { storage.SetString("ViewToShow", value); }
        }

        public string SelectedSearchId
        {
            get { return storage.GetString("SelectedSearchId"); }
            set { storage.SetString("SelectedSearchId", value); }
        }

        public string ShortcutItemToShow
        {
            get { return storage.GetString("ShortcutItemToShow"); }
            set { storage.SetString("ShortcutItemToShow", value); }
        }

        public bool CashFlowLoaded
        {
            get { return GetBool("CashFlowLoaded", false); }
            set { SetBool("CashFlowLoaded", value); }
        }

        public bool ForceToRegister
        {
            get { return GetBool("ForceToRegister", false); }
            set { SetBool("ForceToRegister", value); }
        }

        public bool OnboardingStarted
        {
            get { return GetBool("OnboardingStarted", false); }
            set { SetBool("OnboardingStarted", value); }
        }

        public bool ExpensesTutorialFinished
        {
            get { return GetBool("ExpensesTutorialFinished", false); }
            set { SetBool("ExpensesTutorialFinished", value); }
        }

        public bool AccountsTutorialFinished
        {
            get { return GetBool("AccountsTutorialFinished", false); }
            set { SetBool("AccountsTutorialFinished", value); }
        }

        public bool GoalTutorialFinished
        {
            get { return GetBool("GoalTutorialFinished", false); }
            set { SetBool("GoalTutorialFinished", value); }
        }

        public bool SubscriptionForNewsOffered
        {
            get { return GetBool("SubscriptionForNewsOffered", false); }
            set { SetBool("SubscriptionForNewsOffered", value); }
        }

        public bool FamilyPremiumShown
        {
            get { return GetBool("FamilyPremiumShown", false); }
            set { SetBool("FamilyPremiumShown", value); }
        }

        public bool PremiumPitch24HoursShown
        {
            get { return GetBool("PremiumPitch24HoursShown", false); }
            set { SetBool("PremiumPitch24HoursShown", value); }
        }

        public string PromoCardsLanguage
        {
            get { return storage.GetString("PromoCardsLanguage"); }
            set { storage.SetString("PromoCardsLanguage", value); }
        }

        public bool AdWasHidden
        {
            get { return GetBool("AdWasHidden", false); }
            set { SetBool("AdWasHidden", value); }
        }

        public long PromoCardsSyncTimestamp
        {
            // A raw long stored and returned without conversion; unlike the date properties, it is
            // never turned into a DateTime here.
            get { return storage.GetLong("PromoCardsSyncTimestamp"); }
            set { storage.SetLong("PromoCardsSyncTimestamp", value); }
        }

        public long PromoCardsLastServerTS
        {
            get { return storage.GetLong("PromoCardsLastServerTS"); }
            // Kept separate from PromoCardsSyncTimestamp under its own key, also as a raw long.
            set { storage.SetLong("PromoCardsLastServerTS", value); }
        }

        public int FeedNotificationsCount
        {
            get { return storage.GetInt("FeedNotificationsCount"); }
            set { storage.SetInt("FeedNotificationsCount", value); }
        }

        public bool WidgetUniqueUserAnalyticEventSended
        {
            get { return GetBool("WidgetUniqueUserAnalyticEventSended", false); }
            set { SetBool("WidgetUniqueUserAnalyticEventSended", value); }
        }

        public bool NeedShowSmsTransactionsList
        {
            get { return GetBool("NeedShowSmsTransactionsList", false); }
            set { SetBool("NeedShowSmsTransactionsList", value); }
        }

        public DateTime DateForBonusScreen
        {
            get { return GetDate("DateForBonusScreen"); }
            set { SetDate("DateForBonusScreen", value); }
        }

        public bool SubscriptionScreenShown
        {
            get { return GetBool("SubscriptionScreenShown", false); }
            set { SetBool("SubscriptionScreenShown", value); }
        }

        public bool PlatinumPitchShown
        {
            get { return GetBool("PlatinumPitchShown", false); }
            set { SetBool("PlatinumPitchShown", value); }
        }

        public string EmailForNewsletter
        {
            get { return storage.GetString("EmailForNewsletter"); }
            set { storage.SetString("EmailForNewsletter", value); }
        }

        public bool BillingErrorEmailSended
        {
            get { return GetBool("BillingErrorEmailSended", false); }
            set { SetBool("BillingErrorEmailSended", value); }
        }

        public bool NeedShowEditCategoriesTutorial
        {
            // Defaults to true, so the tutorial stays due until false is stored; NeedShowGuides
            // sets it true again.
            get { return GetBool("NeedShowEditCategoriesTutorial", true); }
            set { SetBool("NeedShowEditCategoriesTutorial", value); }
        }

        public DateTime DateForIncomeTutorial
        {
            get { return GetDate("DateForIncomeTutorial"); }
            set { SetDate("DateForIncomeTutorial", value); }
        }

        public bool NeedShowIncomeTutorial
        {
            // Also defaults to true and is re-armed by NeedShowGuides. DateForIncomeTutorial above
            // is stored independently of it.
            get { return GetBool("NeedShowIncomeTutorial", true); }
            set { SetBool("NeedShowIncomeTutorial", value); }
        }

        public int LeftMenuOpenedCount
        {
            get { return storage.GetInt("LeftMenuOpenedCount"); }
            set { storage.SetInt("LeftMenuOpenedCount", value); }
        }

        public DateTime DateForDayBill
        {
            get { return GetDate("DateForDayBill"); }
            set { SetDate("DateForDayBill", value); }
        }

        public bool SentServerToTokenGCM
        {
            get { return GetBool("SentServerToTokenGCM", false); }
            set { SetBool("SentServerToTokenGCM", value); }
        }

        public string DateParseError
        {
            get { return storage.GetString("DateParseError"); }
            set { storage.SetString("DateParseError", value); }
        }

        public DateTime BannerStartDate
        {
            get { return GetDate("BannerStartDate"); }
            set { SetDate("BannerStartDate", value); }
        }

        public DateTime CloseBankOfferDate
        {
            get { return GetDate("CloseBankOfferDate"); }
            set { SetDate("CloseBankOfferDate", value); }
        }

        public string ApplePaymentString
        {
            get { return storage.GetString("ApplePaymentString"); }
            set { storage.SetString("ApplePaymentString", value); }
        }

        public bool IsUserRejectPushLogged
        {
            get { return GetBool("IsUserRejectPushLogged", false); }
            set { SetBool("IsUserRejectPushLogged", value); }
        }

        public int CurrentLogicVersion
        {
            // NeedMakeMigrate stays true until this is raised to LastLogicVersionNumber.
            get { return storage.GetInt("CurrentLogicVersion"); }
            set { storage.SetInt("CurrentLogicVersion", value); }
        }

        public int CurrentPlatformVersion
        {
            // Stored next to LastPlatformVersion, but no comparison between the two is made in
            // this class.
            get { return storage.GetInt("CurrentPlatformVersion"); }
            set { storage.SetInt("CurrentPlatformVersion", value); }
        }

        public bool IsUserAllowNotifications
        {
            // An unset value reads true, so notifications count as allowed until false is stored.
            get { return GetBool("IsUserAllowNotifications", true); }
            set { SetBool("IsUserAllowNotifications", value); }
        }

        public bool AllowNotificationPopupShown
        {
            get { return GetBool("AllowNotificationPopupShown", false); }
            set { SetBool("AllowNotificationPopupShown", value); }
        }

        public bool PollToPayBannerClicked
        {
            get { return GetBool("PollToPayBannerClicked", false); }
            set { SetBool("PollToPayBannerClicked", value); }
        }

        public string PushDeviceToken
        {
            get { return storage.GetString("PushDeviceToken"); }
            set { storage.SetString("PushDeviceToken", value); }
        }

        public bool NotificationsEnabled
        {
            // Also defaults to true, under its own key, separate from IsUserAllowNotifications.
            get { return GetBool("NotificationsEnabled", true); }
            set { SetBool("NotificationsEnabled", value); }
        }

        public bool FirstTimeIncomePanelShow
        {
            // Defaults to true, so the first display counts as first until false is stored.
            get { return GetBool("FirstTimeIncomePanelShow", true); }
            set { SetBool("FirstTimeIncomePanelShow", value); }
        }

        public bool NotFirstTimeAppStart
        {
            get { return GetBool("NotFirstTimeAppStart", false); }
            // An unset value reads false, so the first launch sees false until something stores
            // true.
            set { SetBool("NotFirstTimeAppStart", value); }
        }

        public bool ShowBuySubscription
        {
            get { return GetBool("ShowBuySubscription", false); }
            set { SetBool("ShowBuySubscription", value); }
        }

        public bool DontShowSmsWelcomeScreen
        {
            get { return GetBool("DontShowSmsWelcomeScreen", false); }
            set { SetBool("DontShowSmsWelcomeScreen", value); }
        }

        public string PasscodeValue
        {
            get { return storage.GetString("PasscodeValue"); }
            set { storage.SetString("PasscodeValue", value); }
        }

        public bool PasscodeRequested
        {
            get { return GetBool("PasscodeRequested", false); }
            // Stored as "1" or "0" like every flag here; an unset key reads false.
            set { SetBool("PasscodeRequested", value); }
        }

        public bool TouchIdEnabled
        {
            get { return GetBool("TouchIdEnabled", false); }
            set { SetBool("TouchIdEnabled", value); }
        }

        public bool PasscodeDelayEnabled
        {
            get { return GetBool("PasscodeDelayEnabled", false); }
            set { SetBool("PasscodeDelayEnabled", value); }
        }

        public bool GoalPanelMinimized
        {
            get { return GetBool("GoalPanelMinimized", false); }
            set { SetBool("GoalPanelMinimized", value); }
        }

        public bool IncomePanelMinimized
        {
            get { return GetBool("IncomePanelMinimized", false); }
            set { SetBool("IncomePanelMinimized", value); }
        }

        public bool DailyReportsEnabled
        {
            // Defaults to true, as does SoundsEnabled below, so both are on for a fresh install.
            get { return GetBool("DailyReportsEnabled", true); }
            set { SetBool("DailyReportsEnabled", value); }
        }

        public bool SoundsEnabled
        {
            get { return GetBool("SoundsEnabled", true); }
            set { SetBool("SoundsEnabled", value); }
        }

        public bool DenominationCompleted
        {
            get { return GetBool("DenominationCompleted", false); }
            set { SetBool("DenominationCompleted", value); }
        }

        public DateTime LastOpenedDate
        {
            // Reads DateTime.MinValue until the first write, which callers can test to detect
            // "never opened".
            get { return GetDate("LastOpenedDate"); }
            set { SetDate("LastOpenedDate", value); }
        }

        public DateTime LastTimeDayReportShown
        {
            get { return GetDate("LastTimeDayReportShown"); }
            set { SetDate("LastTimeDayReportShown", value); }
        }

        public DateTime FirstTimeAppStartDateTime
        {
            // Reads DateTime.MinValue when never set; because Kind is not kept, local and UTC
            // writes look the same when read back.
            get { return GetDate("FirstTimeAppStartDateTime"); }
            set { SetDate("FirstTimeAppStartDateTime", value); }
        }

        public int LaunchesCount
        {
            get { return storage.GetInt("LaunchesCount"); }
            set { storage.SetInt("LaunchesCount", value); }
        }

        public bool ShowBudgettingValuesInMainScreen
        {
            // When false, CurrencyService returns an empty text for Remaining amounts; an unset
            // value reads true.
            get { return GetBool("ShowBudgettingValuesInMainScreen", true); }
            set { SetBool("ShowBudgettingValuesInMainScreen", value); }
        }

        public bool AllChangesSynchronized
        {
            get { return GetBool("AllChangesSynchronized", false); }
            set { SetBool("AllChangesSynchronized", value); }
        }

        public bool TagsDuplicatesProcessed
        {
            get { return GetBool("TagsDuplicatesProcessed", false); }
            set { SetBool("TagsDuplicatesProcessed", value); }
        }

        public bool AllSettingsSynchronized
        {
            get { return GetBool("AllSettingsSynchronized", false); }
            set { SetBool("AllSettingsSynchronized", value); }
        }

        public bool SuccessfullLastSync
        {
            get { return GetBool("SuccessfullLastSync", false); }
            set { SetBool("SuccessfullLastSync", value); }
        }

        public long LocalSyncTimestamp
        {
            // Raw ticks; LocalSyncDate clamps negatives to zero when turning this into a DateTime.
            get { return storage.GetLong("LocalSyncTimestamp"); }
            set { storage.SetLong("LocalSyncTimestamp", value); }
        }

        public long ServerSyncTimestamp
        {
            // Raw ticks; ServerSyncDate applies the same clamping as LocalSyncDate.
            get { return storage.GetLong("ServerSyncTimestamp"); }
            set { storage.SetLong("ServerSyncTimestamp", value); }
        }

        public long ServerDateTime
        {
            // A raw long with no conversion or clamping applied in this class.
            get { return storage.GetLong("ServerDateTime"); }
            set { storage.SetLong("ServerDateTime", value); }
        }

        public string IncomeUidForLightIncomeTransaction
        {
            get { return storage.GetString("IncomeUidForLightIncomeTransaction"); }
            set { storage.SetString("IncomeUidForLightIncomeTransaction", value); }
        }

        public int TransactionOperationsCount
        {
            get { return storage.GetInt("TransactionOperationsCount"); }
            // A raw integer counter; this class neither increments nor bounds it.
            set { storage.SetInt("TransactionOperationsCount", value); }
        }

        public bool IsRateUsPopupShown
        {
            get { return GetBool("IsRateUsPopupShown", false); }
            set { SetBool("IsRateUsPopupShown", value); }
        }

        public int RateUsPopupShownCount
        {
            get { return storage.GetInt("RateUsPopupShownCount"); }
            set { storage.SetInt("RateUsPopupShownCount", value); }
        }

        public bool EditModeHasBeenActivated
        {
            get { return GetBool("EditModeHasBeenActivated", false); }
            set { SetBool("EditModeHasBeenActivated", value); }
        }

        public bool NeedShowDayStatisticsDemo
        {
            // Defaults to true; this and the other NeedShow and NeedGlow flags down to
            // NeedShowHandAnimation are re-armed by NeedShowGuides.
            get { return GetBool("NeedShowDayStatisticsDemo", true); }
            set { SetBool("NeedShowDayStatisticsDemo", value); }
        }

        public bool NeedShowMonthStatisticsDemo
        {
            get { return GetBool("NeedShowMonthStatisticsDemo", true); }
            set { SetBool("NeedShowMonthStatisticsDemo", value); }
        }

        public bool NeedShowYearStatisticsDemo
        {
            get { return GetBool("NeedShowYearStatisticsDemo", true); }
            set { SetBool("NeedShowYearStatisticsDemo", value); }
        }

        public bool NeedShowTransactionTutorial
        {
            get { return GetBool("NeedShowTransactionTutorial", true); }
            set { SetBool("NeedShowTransactionTutorial", value); }
        }

        public bool NeedGlowAddExpenseButton
        {
            get { return GetBool("NeedGlowAddExpenseButton", true); }
            set { SetBool("NeedGlowAddExpenseButton", value); }
        }

        public bool NeedGlowDefaultAccount
        {
            get { return GetBool("NeedGlowDefaultAccount", true); }
            set { SetBool("NeedGlowDefaultAccount", value); }
        }

        public bool NeedGlowIncomeArrow
        {
            get { return GetBool("NeedGlowIncomeArrow", true); }
            set { SetBool("NeedGlowIncomeArrow", value); }
        }

        public bool NeedShowOnboardingPopup
        {
            get { return GetBool("NeedShowOnboardingPopup", true); }
            set { SetBool("NeedShowOnboardingPopup", value); }
        }

        public bool NeedShowAccountEditTutorial
        {
            get { return GetBool("NeedShowAccountEditTutorial", true); }
            set { SetBool("NeedShowAccountEditTutorial", value); }
        }

        public bool NeedShowHandAnimation
        {
            get { return GetBool("NeedShowHandAnimation", true); }
            set { SetBool("NeedShowHandAnimation", value); }
        }

        public bool NeedReollacateMissedTransactions
        {
            get { return GetBool("NeedReollacateMissedTransactions", false); }
            // Defaults to false and is not touched by NeedShowGuides.
            set { SetBool("NeedReollacateMissedTransactions", value); }
        }

        public bool IsSaleShown
        {
            get { return GetBool("IsSaleShown", false); }
            set { SetBool("IsSaleShown", value); }
        }

        public DateTime SaleShownDate
        {
            // Reads DateTime.MinValue until a date is stored.
            get { return GetDate("SaleShownDate"); }
            set { SetDate("SaleShownDate", value); }
        }

        public bool AutoBudgetCalculationComplete
        {
            get { return GetBool("AutoBudgetCalculationComplete", false); }
            set { SetBool("AutoBudgetCalculationComplete", value); }
        }

        public DateTime NewUserFirstSessionLimit
        {
            // Reads DateTime.MinValue until set, as GetDate defines.
            get { return GetDate("NewUserFirstSessionLimit"); }
            set { SetDate("NewUserFirstSessionLimit", value); }
        }

        public bool IsNewUser
        {
            // An unset value reads true, so a fresh install counts as a new user until false is
            // stored.
            get { return GetBool("IsNewUser", true); }
            set { SetBool("IsNewUser", value); }
        }

        public DateTime AutoBudgetCalculationStartDate
        {
            get { return GetDate("AutoBudgetCalculationStartDate"); }
            set { SetDate("AutoBudgetCalculationStartDate", value); }
        }

        public bool IncomePanelPopupAlreadyShown
        {
            get { return GetBool("IncomePanelPopupAlreadyShown", false); }
            set { SetBool("IncomePanelPopupAlreadyShown", value); }
        }

        public bool ProActivated
        {
            get { return GetBool("ProActivated", false); }
            set { SetBool("ProActivated", value); }
        }

        public bool FirstLightweightTransactionAdded
        {
            get { return GetBool("FirstLightweightTransactionAdded", false); }
            set { SetBool("FirstLightweightTransactionAdded", value); }
        }

        public bool NeedShowSubscriptionExpiredAlert
        {
            get { return GetBool("NeedShowSubscriptionExpiredAlert", false); }
            set { SetBool("NeedShowSubscriptionExpiredAlert", value); }
        }

        private bool GetBool(string key, bool defaultValue)
        {
            var value = storage.GetString(key);
            // A null value gives the default. Only the exact string "1" is true, so "0", "true" or
            // any other text reads false.
            return value == null ? defaultValue : value == "1";
        }

        private void SetBool(string key, bool value)
        {
            // Every write stores an explicit "1" or "0", after which the getter's default no
            // longer applies.
            storage.SetString(key, value ? "1" : "0");
        }

        private DateTime GetDate(string key)
        {
            var ticks = storage.GetLong(key);
            // Zero or negative ticks, and any count above DateTime.MaxValue.Ticks that the
            // constructor would reject, read as MinValue.
            return ticks <= 0 || ticks > DateTime.MaxValue.Ticks ? DateTime.MinValue : new DateTime(ticks);
        }

        private void SetDate(string key, DateTime value)
        {
            // Only the Ticks are stored, so DateTimeKind is lost and values read back as
            // Unspecified.
            storage.SetLong(key, value.Ticks);
        }
    }
}
