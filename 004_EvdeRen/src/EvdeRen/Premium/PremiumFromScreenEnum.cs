/*
 * Numbers the entry points that can open the premium screen, with explicit values running without
 * gaps from 1 to 108. No member is 0, so default(PremiumFromScreenEnum) is unnamed and is not
 * Default (45). New entries can be appended at 109 without changing any existing number.
 */
namespace EvdeRen.Premium
{
    public enum PremiumFromScreenEnum
    {
        FromMenu = 1,

        FromExtendedStatistic = 2,

        FromAddTransactionOrCategory = 3,

        FromExport = 4,

        FromSyncTap = 5,

        FromBudgetSetup = 6,

        FromTags = 7,

        FromWebVersion = 8,

        FromTutorial = 9,

        FromCoinDrag = 10,

        FromAppStart = 11,

        /// <summary>
        /// Spelled Licence; FromExpiredLicense at 17 is a separate member with a different value,
        /// so the two never compare equal.
        /// </summary>
        FromExpiredLicence = 12,

        FromCreateProfileWithoutLicense = 13,

        FromSale = 14,

        FromFamilyBudget = 15,

        FromRemoteSale = 16,

        /// <summary>
        /// Differs from FromExpiredLicence (12) by one letter; pick by value, not by name.
        /// </summary>
        FromExpiredLicense = 17,

        FromWelcomeSnippetUpgradeBtn = 18,

        FromPushSale = 19,

        FromAddCategory = 20,

        FromAddTransaction = 21,

        FromCategoryType = 22,

        FromSelectFreeCategories = 23,

        FromPlatniumTryButton = 24,

        FromMainScreenBottomButton = 25,

        FromPlatinumSale = 26,

        FromRegularSale = 27,

        FromMenuPlatinum = 28,

        FromWelcomeSnippetTryBtn = 29,

        FromCardSnippet = 30,

        FromLogoutWithoutLicense = 31,

        FromStartYear = 32,

        FromForceIn24Hours = 33,

        FromOnboardingEnding = 34,

        /// <summary>
        /// From here to the end, members follow ordinal alphabetical order. Several repeat an
        /// earlier From-prefixed name under a new number: CategoryType 40 against FromCategoryType
        /// 22, StartYear 97 against FromStartYear 32, and RegularSale 90 against FromRegularSale
        /// 27.
        /// </summary>
        Blocked = 35,

        BottomButton = 36,

        Budget = 37,

        BudgetPeriodSetting = 38,

        Categories = 39,

        CategoryType = 40,

        Chart = 41,

        ChartEnd = 42,

        CreateProfile = 43,

        DayChart = 44,

        Default = 45,

        Drawer_Button = 46,

        Drawer_Try_Platinum = 47,

        EditAccount = 48,

        Export = 49,

        Filter = 50,

        /// <summary>
        /// Distinct from FromForceIn24Hours (33), just as MenuPlatinum (68) is from
        /// FromMenuPlatinum (28).
        /// </summary>
        ForceIn24Hours = 51,

        FromBubbleUpgradeLabel = 52,

        FromGeneratePeriodicPayment = 53,

        FromIosTap = 54,

        FromMobilePublicHomeScreenPush = 55,

        FromYearPitchPopup = 56,

        GeneralPush = 57,

        GetStarted_RegisterUser = 58,

        Grafana = 59,

        History = 60,

        ImportExport = 61,

        IncreasePayoutLimit = 62,

        InnerSale = 63,

        LoginExpiredLicense = 64,

        Login_NoLicense = 65,

        LogoutWithoutLicense = 66,

        Menu = 67,

        MenuPlatinum = 68,

        MonthBudget = 69,

        MultipleCurrencies = 70,

        NewsSync = 71,

        Notepad = 72,

        NotificationsEntryPoint = 73,

        PlatinumAfterOnboardingPitch = 74,

        PlatinumAfterSync = 75,

        PopUp_24_Hours_From_First_Start = 76,

        PopUp_After_Subscription = 77,

        PopUp_Try_Platinum_After_Buy_Gold = 78,

        PremiumAfterOnboardingPitch = 79,

        Profile = 80,

        ProfileMenu = 81,

        ProfilePaywall = 82,

        Profile_Logout = 83,

        Profile_Start = 84,

        PromoCards = 85,

        Push = 86,

        ReceiveApprovedCoins = 87,

        ReceivedMessageHistory = 88,

        RegisterProfile = 89,

        RegularSale = 90,

        Sale777 = 91,

        SaleFromPush = 92,

        SelectFreeCategories = 93,

        SendWithNoFees = 94,

        Snippets50 = 95,

        SnippetsTrial = 96,

        StartYear = 97,

        StorePassword = 98,

        SubCategory = 99,

        Sync = 100,

        Tag = 101,

        Tags = 102,

        Upsale = 103,

        WalletFaq = 104,

        WalletWeather = 105,

        YearChart = 106,

        /// <summary>
        /// The two lowercase names come last because ordinal sorting puts lowercase letters after
        /// uppercase.
        /// </summary>
        openBudgetSelectScreen = 107,

        transactionTags = 108,
    }
}
