/*
 * Declares the application's settings surface. Most members are get/set properties for persisted
 * flags, dates, counters and strings; a few are read-only, and events announce changes to colored
 * expenses, user state, banner and income mode. It also covers sync state, passcode options, the
 * balance period, partner offers and cached currency values, and declares the OperatingSystemType
 * flags enum at the end.
 */
using System;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic
{
    public interface ISettingsService
    {
        event Action ColoredExpensesChanged;

        event Action UserStateChanged;

        event Action ShowBannerChanged;

        event Action IncomeModeChanged;

        /// <summary>
        /// Trial subscription state is kept together: receipt text, the in-app type as an int, a
        /// trial flag and an expiry date.
        /// </summary>
        string TrialPaymentTransactionReceipt { get; set; }

        int TrialInappType { get; set; }

        bool IsTrialSubscription { get; set; }

        DateTime TrialExpiredDate { get; set; }

        /// <summary>
        /// Stored as whole seconds in an Int32; PasscodeDelayEnabled further down is a separate
        /// flag.
        /// </summary>
        Int32 PasscodeDelaySeconds { get; set; }

        DateTime EnteringBackgroundDate { get; set; }

        bool LogExpenseTutorialShown { get; set; }

        bool LargeFonts { get; set; }

        bool NotificationFinanceSummaryShown { get; set; }

        bool OnboardingDelayed { get; set; }

        /// <summary>
        /// Pending notifications and their request codes are each held as a single string, not a
        /// collection.
        /// </summary>
        String PendingNotifications { get; set; }

        String PendingNotificationsRequestCodes { get; set; }

        String ViewToShow { get; set; }

        string SelectedSearchId { get; set; }

        String ShortcutItemToShow { get; set; }

        bool CashFlowLoaded { get; set; }

        bool ForceToRegister { get; set; }

        bool OnboardingStarted { get; set; }

        bool ExpensesTutorialFinished { get; set; }

        bool AccountsTutorialFinished { get; set; }

        bool GoalTutorialFinished { get; set; }

        bool SubscriptionForNewsOffered { get; set; }

        bool FamilyPremiumShown { get; set; }

        bool PremiumPitch24HoursShown { get; set; }

        /// <summary>
        /// Read-only, so callers can query whether migration is needed but cannot set it here.
        /// </summary>
        bool NeedMakeMigrate { get; }

        string PromoCardsLanguage { get; set; }

        bool AdWasHidden { get; set; }

        /// <summary>
        /// Promo card timestamps are longs, like the sync timestamps further down, not DateTime
        /// values.
        /// </summary>
        long PromoCardsSyncTimestamp { get; set; }

        long PromoCardsLastServerTS { get; set; }

        int FeedNotificationsCount { get; set; }

        /// <summary>
        /// Read-only: callers cannot set the app version through this interface.
        /// </summary>
        String AppVersion { get; }

        bool WidgetUniqueUserAnalyticEventSended { get; set; }

        bool NeedShowSmsTransactionsList { get; set; }

        DateTime DateForBonusScreen { get; set; }

        bool SubscriptionScreenShown { get; set; }

        bool PlatinumPitchShown { get; set; }

        String EmailForNewsletter { get; set; }

        Boolean BillingErrorEmailSended { get; set; }

        bool NeedShowEditCategoriesTutorial { get; set; }

        System.DateTime DateForIncomeTutorial { get; set; }

        bool NeedShowIncomeTutorial { get; set; }

        int LeftMenuOpenedCount { get; set; }

        System.DateTime DateForDayBill { get; set; }

        /// <summary>
        /// Partner offers are keyed by partner name. Availability is set and read per name,
        /// acceptance is recorded by PartnersOfferAccepted, and IsPartnersOfferAccepted queries it.
        /// </summary>
        void SetPartnersOfferAvailability(String partnerName, Boolean isAvailable);

        Boolean GetPartnersOfferAvailability(String partnerName);

        Boolean IsPartnersOfferAccepted(String partnerName);

        bool SentServerToTokenGCM { get; set; }

        void PartnersOfferAccepted(String partnerName);

        String DateParseError { get; set; }

        bool HideAds { get; set; }

        DateTime BannerStartDate { get; set; }

        DateTime CloseBankOfferDate { get; set; }

        string ApplePaymentString { get; set; }

        Boolean IsUserRejectPushLogged { get; set; }

        /// <summary>
        /// Logic and platform versions each come as a read-only Last value plus a settable Current
        /// value.
        /// </summary>
        int LastLogicVersion { get; }

        int CurrentLogicVersion { get; set; }

        int LastPlatformVersion { get; }

        int CurrentPlatformVersion { get; set; }

        bool IsUserAllowNotifications { get; set; }

        bool AllowNotificationPopupShown { get; set; }

        bool PollToPayBannerClicked { get; set; }

        String PushDeviceToken { get; set; }

        bool NotificationsEnabled { get; set; }

        bool FirstTimeIncomePanelShow { get; set; }

        bool NotFirstTimeAppStart { get; set; }

        bool ShowBuySubscription { get; set; }

        Boolean DontShowSmsWelcomeScreen { get; set; }

        #region balance period

        /// <summary>
        /// Balance period length and start date are settable; GetDefaultPeriodStartsAt is a
        /// separate method that returns a start date.
        /// </summary>
        DurationOfPeriod DurationOfPeriod { get; set; }

        DateTime PeriodStartsAt { get; set; }

        DateTime GetDefaultPeriodStartsAt();

        #endregion

        #region Password

        /// <summary>
        /// The passcode is held as a string; PasscodeRequested, TouchIdEnabled and
        /// PasscodeDelayEnabled are independent booleans.
        /// </summary>
        String PasscodeValue { get; set; }

        Boolean PasscodeRequested { get; set; }

        Boolean TouchIdEnabled { get; set; }

        Boolean PasscodeDelayEnabled { get; set; }

        #endregion

        Boolean GoalPanelMinimized { get; set; }

        Boolean IncomePanelMinimized { get; set; }

        Boolean ColoredExpensesEnabled { get; set; }

        bool DailyReportsEnabled { get; set; }

        Boolean SoundsEnabled { get; set; }

        Boolean DenominationCompleted { get; set; }

        DateTime LastOpenedDate { get; set; }

        System.DateTime LastTimeDayReportShown { get; set; }

        DateTime FirstTimeAppStartDateTime { get; set; }

        int LaunchesCount { get; set; }

        /// <summary>
        /// Uses BudgetType, whose zero value is NotChosen.
        /// </summary>
        BudgetType BudgetType { get; set; }

        String ApplicationLanguage { get; set; }

        /// <summary>
        /// Read-only, unlike the settable ApplicationLanguage above.
        /// </summary>
        string SystemLanguage { get; }

        // The currency code for the currently selected currency.
        string CurrencyId { get; set; }

        // The currency code for the phone's locale.
        string SystemCurrencyIsoCode { get; }

        Boolean ShowBudgettingValuesInMainScreen { get; set; }

        /// <summary>
        /// AllChangesSynchronized, AllSettingsSynchronized and SuccessfullLastSync are separate
        /// settable flags.
        /// </summary>
        Boolean AllChangesSynchronized { get; set; }

        bool TagsDuplicatesProcessed { get; set; }

        Boolean AllSettingsSynchronized { get; set; }

        Boolean SuccessfullLastSync { get; set; }

        /// <summary>
        /// No setter; ResetDeviceUid below is the only member here that acts on it.
        /// </summary>
        String DeviceUid { get; }

        String EmailForSync { get; set; }

        /// <summary>
        /// Profiles are read and written as one whole string array.
        /// </summary>
        string[] Profiles { get; set; }

        string SessionKeyForSync { get; set; }

        /// <summary>
        /// Sync dates are read-only DateTime values, while the matching timestamps below are
        /// settable longs.
        /// </summary>
        DateTime LocalSyncDate { get; }

        DateTime ServerSyncDate { get; }

        long LocalSyncTimestamp { get; set; }

        long ServerSyncTimestamp { get; set; }

        long ServerDateTime { get; set; }

        string IncomeUidForLightIncomeTransaction { get; set; }

        /// <summary>
        /// Returns the OperatingSystemType flags value declared at the end of this file.
        /// </summary>
        OperatingSystemType OperatingSystem { get; }

        void ResetDeviceUid();

        /// <summary>
        /// Currency values are cached by code as decimals; TryGetCurrency follows the .NET Try
        /// pattern of a bool result plus an out value.
        /// </summary>
        void SaveCurrency(String currencyCode, Decimal value);

        Boolean TryGetCurrency(String currencyCode, out Decimal value);

        int TransactionOperationsCount { get; set; }

        bool IsRateUsPopupShown { get; set; }

        /// <summary>
        /// A counter kept next to the IsRateUsPopupShown flag, so both the fact and the number of
        /// showings are stored.
        /// </summary>
        int RateUsPopupShownCount { get; set; }

        bool EditModeHasBeenActivated { get; set; }

        bool NeedShowDayStatisticsDemo { get; set; }

        bool NeedShowMonthStatisticsDemo { get; set; }

        bool NeedShowYearStatisticsDemo { get; set; }

        bool NeedShowTransactionTutorial { get; set; }

        bool NeedGlowAddExpenseButton { get; set; }

        bool NeedGlowDefaultAccount { get; set; }

        bool NeedGlowIncomeArrow { get; set; }

        bool NeedShowOnboardingPopup { get; set; }

        bool NeedShowAccountEditTutorial { get; set; }

        bool NeedShowHandAnimation { get; set; }

        bool NeedReollacateMissedTransactions { get; set; }

        bool IsSaleShown { get; set; }

        System.DateTime SaleShownDate { get; set; }

        bool AutoBudgetCalculationComplete { get; set; }

        System.DateTime NewUserFirstSessionLimit { get; set; }

        bool IsNewUser { get; set; }

        System.DateTime AutoBudgetCalculationStartDate { get; set; }

        bool IncomePanelPopupAlreadyShown { get; set; }

        bool IncomePanelModeOff { get; set; }

        bool ProActivated { get; set; }

        bool FirstLightweightTransactionAdded { get; set; }

        /// <summary>
        /// A void method among properties, so it returns nothing to the caller.
        /// </summary>
        void NeedShowGuides();

        bool NeedShowSubscriptionExpiredAlert { get; set; }
    }

    /// <summary>
    /// Marked Flags with values 1 and 2, so iOs | Android equals 3 and one value can hold both
    /// platforms.
    /// </summary>
    [Flags]
    public enum OperatingSystemType
    {
        iOs = 1,
        Android = 2
    }
}
