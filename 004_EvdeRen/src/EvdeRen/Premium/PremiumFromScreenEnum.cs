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

        FromExpiredLicence = 12,

        FromCreateProfileWithoutLicense = 13,

        FromSale = 14,

        FromFamilyBudget = 15,

        FromRemoteSale = 16,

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
    }
}
