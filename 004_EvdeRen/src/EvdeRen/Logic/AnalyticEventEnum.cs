/*
 * Gives each tracked app event a fixed integer and tags each member with a readable label through
 * the AnalyticEventDescription attribute. The events include a screen being shown, a button being
 * pressed, a purchase being billed, a notification being opened, or a startup or sync step being
 * timed. Every number is written out explicitly, so a member's value does not depend on where it
 * sits in the list. The label is metadata on the member's field, so getting it from a value needs
 * reflection; ToString on a value yields the member name, not the label. Members are loosely
 * grouped by feature, and the groups declared later in the file take higher numbers.
 */
namespace EvdeRen.Logic
{
    /// <summary>
    /// The underlying type is the default int, and there is no Flags attribute, so each value is a
    /// single identifier, not a bit set. Combining FirstAppStart (1) with OnStartLoginScreenShown
    /// (2) by bitwise or yields 3, which is OnStartLoginBtnSuccessfullyPressed, not a pair of
    /// events. No member has the value 0. So default(AnalyticEventEnum), an unset field of this
    /// type, or the result of a failed Enum.TryParse holds 0, which Enum.IsDefined rejects and
    /// ToString prints as the digit string "0".
    /// </summary>
    public enum AnalyticEventEnum
    {
        // Events from EvdeRen
        [AnalyticEventDescription("First app start")]
        FirstAppStart = 1,

        /// <summary>
        /// Numbering starts at 1 with FirstAppStart just above, leaving 0 free. Each member carries
        /// its own explicit number, so inserting or moving a member leaves every other value
        /// unchanged. Only editing a number itself changes what that member means as an integer.
        /// </summary>
        [AnalyticEventDescription("On start login screen shown")]
        OnStartLoginScreenShown = 2,

        [AnalyticEventDescription("On start login BTN successfully pressed")]
        OnStartLoginBtnSuccessfullyPressed = 3,

        /// <summary>
        /// The value 4 is skipped here and is not used anywhere in the enum. Casting 4 to this type
        /// still compiles and runs, giving a value with no name and, since no field exists for it,
        /// no description attribute to read.
        /// </summary>
        [AnalyticEventDescription("First time BTN pressed")]
        FirstTimeBtnPressed = 5,

        [AnalyticEventDescription("Tutorial screen 1 shown")]
        TutorialScreen1Shown = 6,

        [AnalyticEventDescription("Tutorial screen 2 shown")]
        TutorialScreen2Shown = 7,

        [AnalyticEventDescription("Tutorial screen 3 shown")]
        TutorialScreen3Shown = 8,

        /// <summary>
        /// The pitch-screen members are not one unbroken run: closed is 9, month 10, half-year 12
        /// and year 13, while 11 sits between them for the completed payment. A numeric range check
        /// from 9 to 13 would also pick up PaymentTransactionCompleted, so listing the members by
        /// name avoids that.
        /// </summary>
        [AnalyticEventDescription("Premium pitch screen closed")]
        PremiumPitchScreenClosed = 9,

        [AnalyticEventDescription("Premium pitch screen month BTN pressed")]
        PremiumPitchScreenMonthBtnPressed = 10,

        [AnalyticEventDescription("Payment transaction completed")]
        PaymentTransactionCompleted = 11,

        [AnalyticEventDescription("Premium pitch screen half-year BTN pressed")]
        PremiumPitchScreenHalfYearBtnPressed = 12,

        [AnalyticEventDescription("Premium pitch screen year BTN pressed")]
        PremiumPitchScreenYearBtnPressed = 13,

        [AnalyticEventDescription("Menu premium BTN pressed")]
        MenuPremiumBtnPressed = 14,

        /// <summary>
        /// Values 15 through 20 form a contiguous run of presses on items whose names mark them as
        /// blocked. There is one per place: main screen add category, menu export, settings budget
        /// period, add-transaction subcategories, statistics filter and menu sync.
        /// SyncBlockedBtnPressed at 133 is a separate value outside this run.
        /// </summary>
        [AnalyticEventDescription("Main screen blocked add category ICN pressed")]
        MainScreenBlockedAddCategoryICNPressed = 15,

        [AnalyticEventDescription("Menu blocked export BTN pressed")]
        MenuBlockedExportBtnPressed = 16,

        [AnalyticEventDescription("Settings blocked budget period pressed")]
        SettingsBlockedBudgetPeriodPressed = 17,

        [AnalyticEventDescription("Add transaction screen blocked subcategories pressed")]
        AddTransactionScreenBlockedSubcategoriesPressed = 18,

        [AnalyticEventDescription("Statistics blocked filter pressed")]
        StatisticsBlockedFilterPressed = 19,

        [AnalyticEventDescription("Menu blocked sync ICN pressed")]
        MenuBlockedSyncICNPressed = 20,

        /// <summary>
        /// The same three periods appear under two screens. The pitch screen uses 10, 12 and 13,
        /// and this premium screen uses 21, 22 and 23. The sets are distinct values, so a handler
        /// written for one screen's month button does not match the other's.
        /// </summary>
        [AnalyticEventDescription("Premium screen month BTN pressed")]
        PremiumScreenMonthBtnPressed = 21,

        [AnalyticEventDescription("Premium screen half-year BTN pressed")]
        PremiumScreenHalfYearBtnPressed = 22,

        [AnalyticEventDescription("Premium screen year BTN pressed")]
        PremiumScreenYearBtnPressed = 23,

        [AnalyticEventDescription("Tutorial finish BTN pressed")]
        TutorialFinishBtnPressed = 24,

        /// <summary>
        /// Here the label and the member name differ in wording: IncomeScreenNextBtnPressed carries
        /// "Set Income Screen Next BTN pressed". A search by label text will not find the member
        /// name, and a search by name will not find the label.
        /// </summary>
        [AnalyticEventDescription("Set Income Screen Next BTN pressed")]
        IncomeScreenNextBtnPressed = 25,

        [AnalyticEventDescription("Set Budget Screen Next BTN pressed")]
        BudgetScreenNextBtnPressed = 26,

        [AnalyticEventDescription("Set Income Screen Later BTN pressed")]
        IncomeScreenLaterBtnPressed = 27,

        [AnalyticEventDescription("Standard notification opened")]
        StandardNotificationOpened = 28,

        [AnalyticEventDescription("Second session pitch notification opened")]
        SecondSessionPitchNotificationOpened = 29,

        [AnalyticEventDescription("Add expense category ICN pressed")]
        AddExpenseCategoryICNPressed = 30,

        /// <summary>
        /// Values 45 and 46 are declared here, ahead of 31. Declaration order has no effect on the
        /// values. Enum.GetValues, however, returns members sorted by value, so it lists 31 through
        /// 42 and 44 before these two, unlike the order read in this file.
        /// </summary>
        [AnalyticEventDescription("Add account category ICN pressed")]
        AddAccountCategoryICNPressed = 45,

        [AnalyticEventDescription("Add income category ICN pressed")]
        AddIncomeCategoryICNPressed = 46,

        [AnalyticEventDescription("Edit main screen icon TUTORIAL shown")]
        EditMainScreenIconTutorialShown = 31,

        [AnalyticEventDescription("Menu edit main screen ICN pressed")]
        MenuEditMainScreenICNPressed = 32,

        [AnalyticEventDescription("Delete category success")]
        DeleteCategorySuccess = 33,

        [AnalyticEventDescription("Account ICN pressed")]
        AccountICNPressed = 34,

        /// <summary>
        /// The balance-edit events are spread across the enum. The dialog shown, done and cancel
        /// events take 35 to 37, and the account screen balance field is 39. The account popup edit
        /// is 60, the mass balance field 157, and the onboarding setup balance change 358. Counting
        /// all balance edits means naming each of these.
        /// </summary>
        [AnalyticEventDescription("Edit balance DIALOG shown")]
        EditBalanceDialogShown = 35,

        [AnalyticEventDescription("Edit balance DIALOG done ICN pressed")]
        EditBalanceDialogDoneICNpressed = 36,

        [AnalyticEventDescription("Edit balance DIALOG cancel ICN pressed")]
        EditBalanceDialogCancelICNPressed = 37,

        [AnalyticEventDescription("Edit category ICN pressed")]
        EditCategoryICNPressed = 38,

        [AnalyticEventDescription("Edit account SCREEN balance FIELD edit")]
        EditAccountScreenBalanceFieldEdit = 39,

        [AnalyticEventDescription("Open incomes ICN pressed")]
        OpenIncomesICNPressed = 40,

        [AnalyticEventDescription("Edit expense category SCREEN name FIELD edit")]
        EditExpenseCategoryScreenNameFieldEdit = 41,

        [AnalyticEventDescription("Edit expense category SCREEN budget FIELD edit")]
        EditExpenseCategoryScreenBudgetFieldEdit = 42,

        /// <summary>
        /// The value 43 is not assigned, so the run goes from 42 to 44. After the add-category
        /// icons at 45 and 46, which were declared earlier, values continue upward from 47.
        /// </summary>
        [AnalyticEventDescription("Expense category SCREEN edit budget ICN pressed")]
        ExpenseCategoryScreenEditBudgetICNPressed = 44,

        /// <summary>
        /// The add-transaction screen's note and recurrence icons are 47 and 48. Its percent icon
        /// is far away at 102, and the later AddTransactionNoteClick and AddTransactionRepeatClick
        /// at 320 and 321 are separate values again.
        /// </summary>
        [AnalyticEventDescription("Add transaction SCREEN note ICN pressed")]
        AddTransactionScreenNoteICNPressed = 47,

        [AnalyticEventDescription("Add transaction SCREEN recurrence ICN pressed")]
        AddTransactionScreenRecurrenceICNPressed = 48,

        [AnalyticEventDescription("Income ICN pressed")]
        IncomeICNPressed = 49,

        [AnalyticEventDescription("Expense ICN pressed")]
        ExpenseICNPressed = 50,

        /// <summary>
        /// RateUsDialogShown, GoodRateStarPressed and PoorRateStarPressed take 51 to 53. They are
        /// separate from RateUpInnerPopup and RateUpPopup at 376 and 377, so code matching one set
        /// does not match the other.
        /// </summary>
        [AnalyticEventDescription("Rate us DIALOG shown")]
        RateUsDialogShown = 51,

        [AnalyticEventDescription("Good rate star pressed")]
        GoodRateStarPressed = 52,

        [AnalyticEventDescription("Poor rate star pressed")]
        PoorRateStarPressed = 53,

        [AnalyticEventDescription("No subscription premium pitch SCREEN shown")]
        NoSubscriptionPremiumPitchScreenShown = 54,
        
        /// <summary>
        /// Values 55 to 59 cover the add-transaction screen's done and cancel icons and its three
        /// date buttons (today, yesterday and other date). These five are contiguous, so a range
        /// check from 55 to 59 selects exactly them.
        /// </summary>
        [AnalyticEventDescription("Add transaction SCREEN Done ICN pressed")]
        AddTransactionScreenDoneIcnPressed = 55,
        
        [AnalyticEventDescription("Add transaction SCREEN Cancel ICN pressed")]
        AddTransactionScreenCancelIcnPressed = 56,
        
        [AnalyticEventDescription("Add transaction SCREEN Today BTN pressed")]
        AddTransactionScreenTodayBtnPressed = 57,
        
        [AnalyticEventDescription("Add transaction SCREEN Yesterday BTN pressed")]
        AddTransactionScreenYesterdayBtnPressed = 58,
        
        [AnalyticEventDescription("Add transaction SCREEN OtherDate BTN pressed")]
        AddTransactionScreenOtherDateBtnPressed = 59,

        [AnalyticEventDescription("Account popup balance edited")]
        AccountPopupBalanceEdit = 60,
        
        [AnalyticEventDescription("Transaction added to unused category")]
        TransactionAddedToUnusedCategory = 61,

        /// <summary>
        /// The lightweight income icon at 62 and the source income popup's OK and Cancel buttons at
        /// 63 and 64 are adjacent. The lightweight income tutorial shown event is separate, at 155.
        /// </summary>
        [AnalyticEventDescription("lightweight income transaction ICN pressed")]
        LightweightIncomeTransactionIcnPressed = 62,

        [AnalyticEventDescription("source income POPUP OK BTN pressed")]
        SourceIncomePopupOkBtnPressed = 63,

        [AnalyticEventDescription("source income POPUP Cancel BTN pressed")]
        SourceIncomePopupCancelBtnPressed = 64,

        /// <summary>
        /// The unlimited option is numbered here, at 65 and 66, well after the other periods. So
        /// the four period buttons of either screen are not contiguous: the pitch screen uses 10,
        /// 12, 13 and 65, and the premium screen uses 21, 22, 23 and 66.
        /// </summary>
        [AnalyticEventDescription("Premium pitch screen Unlimited BTN pressed")]
        PremiumPitchScreenUnlimBtnPressed = 65,

        [AnalyticEventDescription("Premium screen Unlimited BTN pressed")]
        PremiumScreenUnlimBtnPressed = 66,

        /// <summary>
        /// The values 67 and 68 are unassigned. The member name and its label use different words
        /// here, so a search for either string alone misses the other.
        /// </summary>
        [AnalyticEventDescription("Share BTN pressed")]
        ShareUpdateBtnPressed = 69,

        [AnalyticEventDescription("Push Notification DIALOG Allow BTN pressed")]
        PushNotificationAllowBtnPressed = 70,

        [AnalyticEventDescription("Push Notification DIALOG Later BTN pressed")]
        PushNotificationLaterBtnPressed = 71,

        [AnalyticEventDescription("Push Notifications activated")]
        PushNotificationsActivated = 72,

        [AnalyticEventDescription("Push Notifications rejected")]
        PushNotificationsRejected = 73,

        [AnalyticEventDescription("Want to know POPUP no BTN pressed")]
        WantToKnowPOPUPNoBTNPressed = 74,

        [AnalyticEventDescription("Want to know POPUP yes BTN pressed")]
        WantToKnowPOPUPYesBTNPressed = 75,

        /// <summary>
        /// Values 76 to 78 repeat the premium screen's month, year and unlimited buttons (21, 23
        /// and 66) under new values. The names end in Expensive while the labels end in x2; both
        /// strings belong to the same member.
        /// </summary>
        [AnalyticEventDescription("Premium screen month BTN pressed x2")]
        PremiumScreenMonthExpensiveBtnPressed = 76,

        [AnalyticEventDescription("Premium screen year BTN pressed x2")]
        PremiumScreenYearExpensiveBtnPressed = 77,

        [AnalyticEventDescription("Premium screen Unlimited BTN pressed x2")]
        PremiumScreenUnlimExpensiveBtnPressed = 78,

        /// <summary>
        /// The two account no-balance events are adjacent at 79 and 80. The disabled case comes
        /// first, so a numeric comparison places it before the set case.
        /// </summary>
        [AnalyticEventDescription("Account No Balance Disabled")]
        AccountNoBalanceDisabled = 79,

        [AnalyticEventDescription("Account No Balance Set")]
        AccountNoBalanceSet = 80,

        /// <summary>
        /// SkipSnippets, NextSnippet and UpgradeFromSnippet take 81 to 83. The snippet start and
        /// login buttons come later at 150 and 151. The snippet upgrade-sale and trial screens are
        /// at 310 and 311.
        /// </summary>
        [AnalyticEventDescription("Snippets Skiped")]
        SkipSnippets = 81,

        [AnalyticEventDescription("Next Snippet")]
        NextSnippet = 82,

        [AnalyticEventDescription("Buy License From Snippet Screen")]
        UpgradeFromSnippet = 83,

        /// <summary>
        /// The values 84 through 89 are unused; numbering jumps from 83 to 90. Billing members are
        /// spread across the enum: PaymentTransactionCompleted at 11, this one at 90, the
        /// per-period billed members at 135 to 140, PaymentBilled at 365, and more elsewhere. A
        /// report on billing has to name each of them.
        /// </summary>
        [AnalyticEventDescription("Payment transaction billed")]
        PaymentTransactionBilled = 90,

        /// <summary>
        /// SessionSubscribed and SessionNoSubscribed are adjacent at 91 and 92. Code deciding
        /// between them by value can rely on that order.
        /// </summary>
        [AnalyticEventDescription("Session Subscribed")]
        SessionSubscribed = 91,

        [AnalyticEventDescription("Session NoSubscribed")]
        SessionNoSubscribed = 92,

        /// <summary>
        /// Nine left-menu icons take 93 through 101 in one contiguous run. LeftMenuSmsICN sits far
        /// away at 199, so a range check from 93 to 101 does not include it.
        /// </summary>
        [AnalyticEventDescription("LeftMenu Profile ICN")]
        LeftMenuProfileICN = 93,
        
        [AnalyticEventDescription("LeftMenu DayStat ICN")]
        LeftMenuDayStatICN = 94,
        
        [AnalyticEventDescription("LeftMenu MonthStat ICN")]
        LeftMenuMonthStatICN = 95,
        
        [AnalyticEventDescription("LeftMenu HistoryStat ICN")]
        LeftMenuHistoryStatICN = 96,
        
        [AnalyticEventDescription("LeftMenu Settings ICN")]
        LeftMenuSettingsICN = 97,
        
        [AnalyticEventDescription("LeftMenuExportICN")]
        LeftMenuExportICN = 98,
        
        [AnalyticEventDescription("LeftMenu Support ICN")]
        LeftMenuSupportICN = 99,
        
        [AnalyticEventDescription("LeftMenu Help ICN")]
        LeftMenuHelpICN = 100,
        
        [AnalyticEventDescription("LeftMenu Rearrange ICN")]
        LeftMenuRearrangeICN = 101,

        [AnalyticEventDescription("Add transaction SCREEN percent ICN pressed")]
        AddtransactionScreenPercentICNpressed = 102,
        
        /// <summary>
        /// The SMS setup flow is one contiguous run from 103 to 114. The welcome screen and its
        /// three buttons take 103 to 106, bank choice 107 to 109, and allocation 110 to 113. The
        /// bank choice made from category editing is 114.
        /// </summary>
        [AnalyticEventDescription("Sms Welcome SCREEN")]
        SmsWelcomeScreen = 103,

        [AnalyticEventDescription("Sms Welcome Screen OK BTN Pressed")]
        SmsWelcomeScreenOkBtnPressed = 104,

        [AnalyticEventDescription("Sms Welcome Screen NO BTN Pressed")]
        SmsWelcomeScreenNoBtnPressed = 105,

        [AnalyticEventDescription("Sms Welcome Screen Later BTN Pressed")]
        SmsWelcomeScreenLaterBtnPressed = 106,

        [AnalyticEventDescription("Sms Choose Bank SCREEN")]
        SmsChooseBankScreen = 107,

        [AnalyticEventDescription("Sms Choose Bank Screen More BTN Pressed")]
        SmsChooseBankScreenMoreBtnPressed = 108,

        [AnalyticEventDescription("Sms Choose Bank Screen Finish BTN Pressed")]
        SmsChooseBankScreenFinishBtnPressed = 109,

        [AnalyticEventDescription("Sms Allocation SCREEN")]
        SmsAllocationScreen = 110,

        [AnalyticEventDescription("Sms Allocation Screen Done BTN Pressed")]
        SmsAllocationScreenDoneBtnPressed = 111,

        [AnalyticEventDescription("Sms Allocation Screen Later BTN Pressed")]
        SmsAllocationScreenLaterBtnPressed = 112,

        [AnalyticEventDescription("Sms Allocation Screen Decline BTN Pressed")]
        SmsAllocationScreenDeclineBtnPressed = 113,
        
        [AnalyticEventDescription("Edit Category Screen Bank Choosed")]
        EditCategoryScreenBankChoosed = 114,

        // Free Month Feature events
        [AnalyticEventDescription("FreeMonth BTN pressed")]
        FreeMonthBtnPressed = 115,

        /// <summary>
        /// The free-month members run from 115 to 122, starting with FreeMonthBtnPressed just
        /// above. That member follows EditCategoryScreenBankChoosed at 114 with no gap between the
        /// two groups.
        /// </summary>
        [AnalyticEventDescription("FreeMonth pitch shown")]
        FreeMonthPitchShown = 116,

        [AnalyticEventDescription("FreeMonth email new entered")]
        FreeMonthEmailNewEntered = 117,

        [AnalyticEventDescription("FreeMonth email invited entered")]
        FreeMonthEmailInvitedEntered = 118,

        [AnalyticEventDescription("FreeMonth invite BTN pressed")]
        FreeMonthInviteBtnPressed = 119,

        [AnalyticEventDescription("FreeMonth invite send BTN pressed")]
        FreeMonthInviteSendBtnPressed = 120,

        [AnalyticEventDescription("FreeMonth Next BTN pressed")]
        FreeMonthNextBtnPressed = 121,

        [AnalyticEventDescription("FreeMonth Pass BTN pressed")]
        FreeMonthPassBtnPressed = 122,

        /// <summary>
        /// The label argument here is wrapped in an extra pair of parentheses. A parenthesized
        /// string constant is still a constant expression, so the attribute receives the same
        /// string as it would without them.
        /// </summary>
        [AnalyticEventDescription(("Cash Flow BTN pressed"))]
        CashFlowBTNPressed = 123,

        /// <summary>
        /// These buttons at 124 to 128 have names similar to several left-menu icons at 93 to 101,
        /// and to the drawer clicks at 342 to 348. Each set has its own values, so matching one set
        /// by value never matches another.
        /// </summary>
        [AnalyticEventDescription("History statistics BTN pressed")]
        HistoryStatisticsBtnPressed = 124,

        [AnalyticEventDescription("Day statistics BTN pressed")]
        DayStatisticsBtnPressed = 125,

        [AnalyticEventDescription("Statistics BTN pressed")]
        StatisticsBtnPressed = 126,

        [AnalyticEventDescription("Settings BTN pressed")]
        SettingsBtnPressed = 127,

        [AnalyticEventDescription("Profile BTN pressed")]
        ProfileBtnPressed = 128,

        [AnalyticEventDescription("Login BTN pressed")]
        LoginBtnPressed = 129,
        
        /// <summary>
        /// LoginCompleted is 130, and then 131 and 132 are skipped. Other login members with
        /// similar names have values of their own: the welcome-screen variants at 337 to 339,
        /// Login_Start at 340 and Login_Success at 341.
        /// </summary>
        [AnalyticEventDescription("Login completed")]
        LoginCompleted = 130,

        [AnalyticEventDescription("Sync blocked BTN pressed")]
        SyncBlockedBtnPressed = 133,

        [AnalyticEventDescription("Poll to pay BANNER clicked")]
        PollToPayBannerClicked = 134,

        /// <summary>
        /// The billed members form two triples. Month, year and unlimited take 135, 136 and 137,
        /// and the same three with HIGH in the label take 138, 139 and 140. Each HIGH member is its
        /// base member plus 3; for example, YearPurchaseBilled 136 plus 3 gives
        /// YearHighPurchaseBilled 139.
        /// </summary>
        [AnalyticEventDescription("Month PURCHASE billed")]
        MonthPurchaseBilled = 135,

        [AnalyticEventDescription("Year PURCHASE billed")]
        YearPurchaseBilled = 136,

        [AnalyticEventDescription("Unlimited PURCHASE billed")]
        UnlimitedPurchaseBilled = 137,

        [AnalyticEventDescription("Month HIGH PURCHASE billed")]
        MonthHighPurchaseBilled = 138,

        [AnalyticEventDescription("Year HIGH PURCHASE billed")]
        YearHighPurchaseBilled = 139,

        [AnalyticEventDescription("Unlimited HIGH PURCHASE billed")]
        UnlimitedHighPurchaseBilled = 140,

        /// <summary>
        /// The notification-opened events form one run from 141 to 149. StandardNotificationOpened
        /// at 28 and SecondSessionPitchNotificationOpened at 29 lie outside it, so a range check
        /// from 141 to 149 misses those two.
        /// </summary>
        [AnalyticEventDescription("NOTIFICATION Debt opened")]
        NotificationDebtOpened = 141,

        [AnalyticEventDescription("NOTIFICATION Sale opened")]
        NotificationSaleOpened = 142,
        
        [AnalyticEventDescription("NOTIFICATION Daily opened")]
        NotificationDailyOpened = 143,

        [AnalyticEventDescription("NOTIFICATION Retention opened")]
        NotificationRetentionOpened = 144,

        [AnalyticEventDescription("NOTIFICATION Recurrent opened")]
        NotificationReccurentOpened = 145,

        [AnalyticEventDescription("NOTIFICATION Future Transaction opened")]
        NotificationFutureTransactionOpened = 146,

        [AnalyticEventDescription("NOTIFICATION Daily Bill opened")]
        NotificationDailyBillOpened = 147,

        [AnalyticEventDescription("NOTIFICATION Missed Transactions opened")]
        NotificationMissedTransactionsOpened = 148,

        [AnalyticEventDescription("NOTIFICATION Push opened")]
        NotificationPushOpened = 149,
        
        /// <summary>
        /// The snippet start and login buttons at 150 and 151 are separate from the snippet skip,
        /// next and upgrade members at 81 to 83.
        /// </summary>
        [AnalyticEventDescription("Snippets START BTN")]
        SnippetsStartBtn = 150,
        
        [AnalyticEventDescription("Snippets LOGIN BTN")]
        SnippetsLoginBtn = 151,
        
        [AnalyticEventDescription("Email subscribe BTN presed")]
        EmailSubscribeBtnPresed = 152,

        [AnalyticEventDescription("Add Transaction Tutorial Later BTN Pressed")]
        AddTransactionTutorialLaterBtnPressed = 153,

        /// <summary>
        /// Values 152 to 158 are a mixed run: the email subscribe button and email screen, the
        /// add-transaction tutorial later button, two tutorials shown, and the mass balance field
        /// and next button. They share numbers only by adjacency, not by feature.
        /// </summary>
        [AnalyticEventDescription("Email SCREEN Shown")]
        EmailScreenShown = 154,

        [AnalyticEventDescription("Add lightweight income TUTORIAL shown")]
        AddLightweightIncomeTutorialShown = 155,

        [AnalyticEventDescription("Add income TUTORIAL shown")]
        AddIncomeTutorialShown = 156,

        [AnalyticEventDescription("Mass balance FIELD Edit")]
        MassBalanceFieldEdit = 157,

        [AnalyticEventDescription("Mass balance Next BTN")]
        MassBalanceNextBtn = 158,

        // Widget events
        [AnalyticEventDescription("Transaction From Widget Added")]
        TransactionFromWidgetAdded = 159,

        /// <summary>
        /// The widget members take 159 through 161, starting with TransactionFromWidgetAdded just
        /// above. ApplicationOpenedFromWidget at 161 is the last value before the next group begins
        /// at 162.
        /// </summary>
        [AnalyticEventDescription("Widget Unique User")]
        WidgetUniqueUser = 160,

        [AnalyticEventDescription("Application Opened From Widget")]
        ApplicationOpenedFromWidget = 161,

        //wallet events 
        [AnalyticEventDescription("Premium Screen Shown ALL")]
        PremiumScreenShownALL = 162,

        /// <summary>
        /// A blank line separates this attribute from the member it labels. An attribute attaches
        /// to the next declaration however many blank lines lie between, so this label belongs to
        /// PlatinumScreenShownALL at 163. The same holds for the attribute just below and
        /// PremiumScreenShownUnlimSale at 164.
        /// </summary>
        [AnalyticEventDescription("Platinum Screen Shown ALL")]

        PlatinumScreenShownALL = 163,
        [AnalyticEventDescription("Premium Screen Shown Unlim Sale")]

        PremiumScreenShownUnlimSale = 164,

        [AnalyticEventDescription("Feed BTN Pressed")]
        FeedBTNPressed = 165,

        /// <summary>
        /// PaymentProcessFailed at 166 is the only failure member among the payment events. The
        /// billed and completed members elsewhere have no matching failed counterparts.
        /// </summary>
        [AnalyticEventDescription("Payment Process Failed")]
        PaymentProcessFailed = 166,

        [AnalyticEventDescription("Promo card SHOWN")]
        PromoCardShown = 167,

        [AnalyticEventDescription("Promo card CLICKED")]
        PromoCardClicked = 168,

        /// <summary>
        /// Onboarding members fill every value from 169 to 198, so that range selects exactly this
        /// flow. The later onboarding members at 278, 279, 307 and 355 to 359 lie outside it.
        /// </summary>
        [AnalyticEventDescription("Onboarding Account SCREEN Shown")]
        OnboardingAccountSCREENShown = 169,

        [AnalyticEventDescription("Onboarding Expense BTN Pressed")]
        OnboardingExpenseBTNPressed = 170,

        [AnalyticEventDescription("Onboarding Account BTN Pressed")]
        OnboardingAccountBTNPressed = 171,

        [AnalyticEventDescription("Onboarding Email BTN Pressed")]
        OnboardingEmailBTNPressed = 172,

        [AnalyticEventDescription("Onboarding Premium Pitch SCREEN Shown")]
        OnboardingPremiumPitchSCREENShown = 173,


        [AnalyticEventDescription("Onboarding Premium Pitch Skipped")]
        OnboardingPremiumPitchSkipped = 174,

        [AnalyticEventDescription("Onboarding Premium Pitch BTN Clicked")]
        OnboardingPremiumPitchBTNPressed = 175,

        [AnalyticEventDescription("Onboarding Email SCREEN Shown")]
        OnboardingEmailSCREENShown = 176,

        [AnalyticEventDescription("Onboarding Email POPUP Shown")]
        OnboardingEmailPopupShown = 177,

        [AnalyticEventDescription("Onboarding Email POPUP Closed")]
        OnboardingEmailPopupClosed = 178,

        [AnalyticEventDescription("Onboarding Email SUBSCRIBED")]
        OnboardingEmailSubscribed = 179,

        /// <summary>
        /// Several names here use Popup where the label says CARD; for example,
        /// OnboardingExpensePopupSCREENShown is labeled "Onboarding Expense CARD SCREEN Shown".
        /// Code reading labels sees CARD, while code using ToString sees Popup.
        /// </summary>
        [AnalyticEventDescription("Onboarding Expense CARD SCREEN Shown")]
        OnboardingExpensePopupSCREENShown = 180,

        [AnalyticEventDescription("Onboarding Expense CARD YES BTN Pressed")]
        OnboardingExpensePopupYesPressed = 181,

        [AnalyticEventDescription("Onboarding Expense CARD NO BTN Pressed")]
        OnboardingExpensePopupNoPressed = 182,

        [AnalyticEventDescription("Onboarding CARD Budget Added BTN Pressed")]
        OnboardingPopupBudgetAddedPressed = 183,

        [AnalyticEventDescription("Onboarding CARD Budget Skipped BTN Pressed")]
        OnboardingPopupBudgetSkippedPressed = 184,

        [AnalyticEventDescription("Onboarding Other Expense SCREEN Shown")]
        OnboardingOtherExpensePopupSCREENShown = 185,

        [AnalyticEventDescription("Onboarding Other Expense More BTN Pressed")]
        OnboardingOtherExpenseMoreBTNPressed = 186,

        [AnalyticEventDescription("Onboarding Other Expense Done BTN Pressed")]
        OnboardingOtherExpenseDoneBTNPressed = 187,

        [AnalyticEventDescription("Onboarding Account CARD SCREEN Shown")]
        OnboardingAccountPopupSCREENShown = 188,

        [AnalyticEventDescription("Onboarding CARD Balance Added BTN Pressed")]
        OnboardingPopupBalanceAddedPressed = 189,

        [AnalyticEventDescription("Onboarding Other Account SCREEN Shown")]
        OnboardingOtherAccountPopupSCREENShown = 190,

        [AnalyticEventDescription("Onboarding NO Other Account BTN Pressed")]
        OnboardingNOOtherAccountBTNPressed = 191,

        [AnalyticEventDescription("Onboarding YES Other Account BTN Pressed")]
        OnboardingYESOtherAccountBTNPressed = 192,

        [AnalyticEventDescription("Onboarding Other Account Name SCREEN Shown")]
        OnboardingOtherAccountNamePopupSCREENShown = 193,

        [AnalyticEventDescription("Onboarding Name Other Account BTN Pressed")]
        OnboardingOtherAccountNameBTNPressed = 194,

        [AnalyticEventDescription("Onboarding Other Account Balance SCREEN Shown")]
        OnboardingOtherAccountBalancePopupSCREENShown = 195,

        [AnalyticEventDescription("Onboarding Balance Other Account BTN Pressed")]
        OnboardingOtherAccountBalanceBTNPressed = 196,

        [AnalyticEventDescription("Onboarding LATER Other Account BTN Pressed")]
        OnboardingLaterOtherAccountBTNPressed = 197,

        [AnalyticEventDescription("Onboarding Choose Currency BTN Pressed")]
        OnboardingChooseCurrencyBtnPressed = 198,

        [AnalyticEventDescription("LeftMenu Settings ICN")]
        LeftMenuSmsICN = 199,

        /// <summary>
        /// Values 200 to 203 are the premium-screen month, year and unlimited buttons plus the
        /// shown event, all under one suffix. The billed members for that suffix follow at 207 to
        /// 209, after the profile members at 204 to 206. Its purchase events therefore span two
        /// runs.
        /// </summary>
        [AnalyticEventDescription("Premium Screen Month BTN WALLET Pressed")]
        PremiumScreenMonthBtnPressedWallet = 200,

        [AnalyticEventDescription("Premium Screen Year BTN WALLET Pressed")]
        PremiumScreenYearBtnPressedWallet = 201,

        [AnalyticEventDescription("Premium Screen Unlim BTN WALLET Pressed")]
        PremiumScreenUnlimBtnPressedWallet = 202,

        [AnalyticEventDescription("Premium Screen Shown Wallet")]
        PremiumScreenShownWallet = 203,

        [AnalyticEventDescription("AddProfile BTN pressed")]
        AddProfileBTNpressed = 204,

        [AnalyticEventDescription("AddProfile Create BTN pressed")]
        AddProfileCreateBTNpressed = 205,

        [AnalyticEventDescription("AddProfile Login BTN pressed")]
        AddProfileLoginBTNpressed = 206,


        [AnalyticEventDescription("Month Wallet Subscription Billed")]
        MonthSubscriptionWalletBilled = 207,

        [AnalyticEventDescription("Year Wallet Subscription Billed")]
        YearSubscriptionWalletBilled = 208,

        [AnalyticEventDescription("Unlimited Wallet Subscription Billed")]
        UnlimitedSubscriptionWalletBilled = 209,

        //NOADS events 
        [AnalyticEventDescription("NOADS x BTN pressed")]
        NoADsCancelBtnPressed = 210,

        /// <summary>
        /// Four NOADS members take 210 to 213. NoADsCancelBtnPressed, at 210, has an x in its label
        /// where its name says Cancel.
        /// </summary>
        [AnalyticEventDescription("NOADS Turn one ad BTN pressed")]
        NoADsTurnOneBtnPressed = 211,

        [AnalyticEventDescription("NOADS Turn all ads BTN pressed")]
        NoADsTurnAllBtnPressed = 212,

        [AnalyticEventDescription("NOADS Settings BTN pressed")]
        NoADsSettingsBtnPressed = 213,

        //Goals events
        [AnalyticEventDescription("Goals Add SCREEN Shown")]
        GoalsAddScreenShown = 214,

        /// <summary>
        /// The goals group takes 214 to 219. Other goal members sit outside it: AddGoal_Save at
        /// 316, SelectFinanceChoice_Goal at 382, TapCloseGoalButton and TapReturnGoalButton at 390
        /// and 391, and ViewSureWantToCancelGoal at 397.
        /// </summary>
        [AnalyticEventDescription("Goals Add BTN Pressed")]
        GoalAddBtnPressed = 215,

        [AnalyticEventDescription("Goals transaction added")]
        GoalsTransactionAdded = 216,


        [AnalyticEventDescription("Goals Closed BTN Pressed")]
        GoalsClosedBtnPressed = 217,

        [AnalyticEventDescription("Goals Return Saved BTN Pressed")]
        GoalsReturnSavedBtnPressed = 218,

        [AnalyticEventDescription("Goals Incorrect Budget Popup Shown")]
        GoalsIncorrectBudgetPopupShown = 219,

        //Renew Premium Pitch Events 
        [AnalyticEventDescription("PTC Month RU")]
        PTCMonthRU = 220,
        /// <summary>
        /// The PTC members form a grid, with month, year and unlimited in that order. The RU suffix
        /// takes 220 to 222 and WW takes 223 to 225, so each WW member is its RU counterpart plus
        /// 3; for example, PTCYearRU 221 gives PTCYearWW 224.
        /// </summary>
        [AnalyticEventDescription("PTC Year RU")]
        PTCYearRU = 221,
        [AnalyticEventDescription("PTC Unlim RU")]
        PTCUnlimRU = 222,

        [AnalyticEventDescription("PTC Month WW")]
        PTCMonthWW = 223,
        [AnalyticEventDescription("PTC Year WW")]
        PTCYearWW = 224,
        [AnalyticEventDescription("PTC Unlim WW")]
        PTCUnlimWW = 225,



        /// <summary>
        /// The Sale block repeats that grid six higher: 226 to 228 for RU and 229 to 231 for WW.
        /// For example, PTCUnlimSaleWW at 231 is PTCUnlimWW 225 plus 6.
        /// </summary>
        [AnalyticEventDescription("PTC Month RU Sale")]
        PTCMonthSaleRU = 226,
        [AnalyticEventDescription("PTC Year RU Sale")]
        PTCYearSaleRU = 227,
        [AnalyticEventDescription("PTC Unlim RU Sale")]
        PTCUnlimSaleRU = 228,

        [AnalyticEventDescription("PTC Month WW Sale")]
        PTCMonthSaleWW = 229,
        [AnalyticEventDescription("PTC Year WW Sale")]
        PTCYearSaleWW = 230,
        [AnalyticEventDescription("PTC Unlim WW Sale")]
        PTCUnlimSaleWW = 231,


        /// <summary>
        /// Trial members exist only for month and year, not unlimited. Each period has four, in the
        /// order RU trial, RU trial sale, WW trial and WW trial sale. Month takes 232 to 235 and
        /// year 236 to 239.
        /// </summary>
        [AnalyticEventDescription("PTC Month RU Trial")]
        PTCMonthTrialRU = 232,
        [AnalyticEventDescription("PTC Month RU Trial Sale")]
        PTCMonthTrialSaleRU = 233,

        [AnalyticEventDescription("PTC Month WW Trial")]
        PTCMonthTrialWW = 234,
        [AnalyticEventDescription("PTC Month WW Trial Sale")]
        PTCMonthTrialSaleWW = 235,


        [AnalyticEventDescription("PTC Year RU Trial")]
        PTCYearTrialRU = 236,
        [AnalyticEventDescription("PTC Year RU Trial Sale")]
        PTCYearTrialSaleRU = 237,

        [AnalyticEventDescription("PTC Year WW Trial")]
        PTCYearTrialWW = 238,
        [AnalyticEventDescription("PTC Year WW Trial Sale")]
        PTCYearTrialSaleWW = 239,

        /// <summary>
        /// The ACTIVATE members copy the trial block in the same order, each eight above its PTC
        /// counterpart. PTCMonthTrialRU 232 becomes ACTIVATEMonthTrialRU 240, and
        /// PTCYearTrialSaleWW 239 becomes ACTIVATEYearTrialSaleWW 247.
        /// </summary>
        [AnalyticEventDescription("ACTIVATE Month RU Trial")]
        ACTIVATEMonthTrialRU = 240,
        [AnalyticEventDescription("ACTIVATE Month RU Trial Sale")]
        ACTIVATEMonthTrialSaleRU = 241,

        [AnalyticEventDescription("ACTIVATE Month WW Trial")]
        ACTIVATEMonthTrialWW = 242,
        [AnalyticEventDescription("ACTIVATE Month WW Trial Sale")]
        ACTIVATEMonthTrialSaleWW = 243,


        [AnalyticEventDescription("ACTIVATE Year RU Trial")]
        ACTIVATEYearTrialRU = 244,
        [AnalyticEventDescription("ACTIVATE Year RU Trial Sale")]
        ACTIVATEYearTrialSaleRU = 245,

        [AnalyticEventDescription("ACTIVATE Year WW Trial")]
        ACTIVATEYearTrialWW = 246,
        [AnalyticEventDescription("ACTIVATE Year WW Trial Sale")]
        ACTIVATEYearTrialSaleWW = 247,

        //statistics events 
        [AnalyticEventDescription("Statistics Filter Open SCREEN Shown")]
        StatisticsFilterOpenSCREENShown = 248,

        /// <summary>
        /// The statistics group fills 248 to 259: filter members first, then the changed events
        /// from 253 to 257, then the two legend events. StatisticsBlockedFilterPressed at 19 and
        /// StatisticsBtnPressed at 126 lie outside this range.
        /// </summary>
        [AnalyticEventDescription("Statistics Filter Set BTN pressed")]
        StatisticsFilterSetBTNpressed = 249,

        [AnalyticEventDescription("Statistics Filter Multiple BTN pressed")]
        StatisticsFilterMultipleBTNpressed = 250,

        [AnalyticEventDescription("Statistics Filter Date BTN pressed")]
        StatisticsFilterDateBTNpressed = 251,

        [AnalyticEventDescription("Statistcis Filter Date Set BTN pressed")]
        StatistcisFilterDateSetBTNpressed = 252,

        [AnalyticEventDescription("Statistics Section Changed")]
        StatisticsSectionChanged = 253,

        [AnalyticEventDescription("Statistics Graph Changed")]
        StatisticsGraphChanged = 254,

        [AnalyticEventDescription("Statistics Category Changed")]
        StatisticsCategoryChanged = 255,

        [AnalyticEventDescription("Statistics Analytics Changed")]
        StatisticsAnalyticsChanged = 256,

        [AnalyticEventDescription("Statistics Period Changed")]
        StatisticsPeriodChanged = 257,

        [AnalyticEventDescription("Statistics Legend Full")]
        StatisticsLegendFull = 258,

        [AnalyticEventDescription("Statistics Legend Tapped")]
        StatisticsLegendTapped = 259,

        //upsale event 
        [AnalyticEventDescription("Upsale SCREEN Shown")]
        UpsaleSCREENShown = 260,

        /// <summary>
        /// The four upsale members take 260 to 263. The shown event comes first, followed by three
        /// button presses.
        /// </summary>
        [AnalyticEventDescription("Upsale Failed BTN pressed")]
        UpsaleFailedBTNpressed = 261,

        [AnalyticEventDescription("Upsale Expensive BTN pressed")]
        UpsaleExpensiveBTNpressed = 262,

        [AnalyticEventDescription("Upsale Other BTN pressed")]
        UpsaleOtherBTNpressed = 263,

        //Push Notification 
        [AnalyticEventDescription("Push Notification DIALOG Shown")]
        PushNotificationDIALOGShown = 264,

        /// <summary>
        /// This push group takes 264 to 268. Other push members lie elsewhere: the dialog allow and
        /// later buttons and the activated and rejected results at 70 to 73,
        /// PushNotificationReceived at 315 and PushReceived at 375.
        /// </summary>
        [AnalyticEventDescription("Push Notification continue BTN pressed")]
        PushNotificationContinueBTNpressed = 265,

        [AnalyticEventDescription("Push Notifications Time Shown")]
        PushNotificationsTimeShown = 266,

        [AnalyticEventDescription("Push Notifications Remind BTN")]
        PushNotificationsRemindBTN = 267,

        [AnalyticEventDescription("Push Notifications NO Remind BTN")]
        PushNotificationsNORemindBTN = 268,

        //meteor 
        [AnalyticEventDescription("Application Class Init Duration")]
        ApplicationClassInitDuration = 269,
        /// <summary>
        /// The eight members from 269 to 276 name timed steps: application class init, cold-start
        /// init, controller start, main screen init, billing, and three sync phases. The enum value
        /// identifies only which step is meant and carries no duration itself. App_Launch_Time at
        /// 322 is a separate value.
        /// </summary>
        [AnalyticEventDescription("Application Init From ColdStart Duration")]
        ApplicationInitFromColdStartDuration = 270,
        [AnalyticEventDescription("Application Controller AppStart Duration")]
        ApplicationControllerAppStartDuration = 271,
        [AnalyticEventDescription("Main Screen Init Duration")]
        MainScreenInitDuration = 272,
        [AnalyticEventDescription("Billing Process Duration")]
        BillingProcessDuration = 273,
        [AnalyticEventDescription("Sync Request To Server Duration")]
        SyncRequestToServerDuration = 274,
        [AnalyticEventDescription("Sync Handle Server Response Duration")]
        SyncHandleResponseDuration = 275,
        [AnalyticEventDescription("Sync Build Request To Server Duration")]
        SyncBuildRequestToServerDuration = 276,

        /// <summary>
        /// The family budget members take 277 to 279. The pitch screen comes first, followed by the
        /// onboarding screen shown and its button.
        /// </summary>
        [AnalyticEventDescription("Family Budget premium pitch SCREEN shown")]
        FamilyBudgetPremiumPitchScreenShown = 277,

        [AnalyticEventDescription("Onboarding Family Budget SCREEN Shown")]
        OnboardingFamilyBudgetSCREENShown = 278,

        [AnalyticEventDescription("Onboarding Family Budget BTN Pressed")]
        OnboardingFamilyBudgetBTNPressed = 279,



        /// <summary>
        /// Registration takes 280 to 283, with RegistrationCanceledShown labeled "Registration
        /// canceled". Registration at 378 and RegistrationStep1 at 379 are separate values from
        /// these.
        /// </summary>
        [AnalyticEventDescription("Registration SCREEN shown")]
        RegistrationScreenShown = 280,

        [AnalyticEventDescription("Registration canceled")]
        RegistrationCanceledShown = 281,

        [AnalyticEventDescription("Registration BTN pressed")]
        RegistrationBtnPressed = 282,

        [AnalyticEventDescription("Registration completed")]
        RegistrationCompleted = 283,

        /// <summary>
        /// Transaction lifecycle events take 284 to 289, and category edits and deletes take 290
        /// and 291. DeleteCategorySuccess at 33 and PressDeleteCategory at 373 are separate values
        /// from CategoryDeleted at 291, so counting deletions by one member does not include the
        /// others.
        /// </summary>
        [AnalyticEventDescription("Transaction added")]
        TransactionAdded = 284,

        [AnalyticEventDescription("Transaction edited")]
        TransactionEdited = 285,

        [AnalyticEventDescription("Transaction deleted")]
        TransactionDeleted = 286,

        [AnalyticEventDescription("Transaction restored")]
        TransactionRestored = 287,

        [AnalyticEventDescription("Transaction debt payed")]
        TransactionDebtPayed = 288,

        [AnalyticEventDescription("Transaction repeated")]
        TransactionRepeated = 289,

        [AnalyticEventDescription("Category edited")]
        CategoryEdited = 290,

        [AnalyticEventDescription("Category deleted")]
        CategoryDeleted = 291,

        //sms events

        [AnalyticEventDescription("SMS LeftMenu BTN")]
        SmsLeftMenuBtn = 292,

        /// <summary>
        /// These SMS members take 292 to 300. SMS events also appear at 103 to 114, at 326 and 348,
        /// at 381, and at 384 to 388. SmsPushSent at 298 and SMS_Notification_Shown at 381 are
        /// distinct values.
        /// </summary>
        [AnalyticEventDescription("SMS Expense Edit BTN")]
        SmsExpenseEditBtn = 293,

        [AnalyticEventDescription("SMS add connection BTN")]
        SmsAddConnectionBtn = 294,

        [AnalyticEventDescription("SMS add connection Account Chosen")]
        SmsAddConnectionAccountChosen = 295,

        [AnalyticEventDescription("SMS add connection SMS chosen")]
        SmsAddConnectionSmsChosen = 296,

        [AnalyticEventDescription("SMS add connection Card number chosen")]
        SmsAddConnectionCardNumberChosen = 297,

        [AnalyticEventDescription("SMS push sent")]
        SmsPushSent = 298,

        [AnalyticEventDescription("SMS new transaction popup")]
        SmsNewTransactionPopup = 299,

        [AnalyticEventDescription("SMS transaction added")]
        SmsTransactionAdded = 300,

        [AnalyticEventDescription("Add incomplete transaction")]
        AddIncompleteTransaction = 301,

        /// <summary>
        /// The Renew members pair the shown event (302) with month and year buttons (303, 304) and
        /// month and year billed events (305, 306). This set has no unlimited member, unlike the
        /// premium-screen groups at 21 to 23 with 66, and at 200 to 203.
        /// </summary>
        [AnalyticEventDescription("Premium Screen Shown ALL Renew")]
        PremiumScreenShownALLRenew = 302,

        [AnalyticEventDescription("Premium screen month BTN pressed Renew")]
        PremiumScreenMonthBtnPressedRenew = 303,

        [AnalyticEventDescription("Premium screen year BTN pressed Renew")]
        PremiumScreenYearBtnPressedRenew = 304,

        [AnalyticEventDescription("Payment transaction billed month Renew")]
        PaymentTransactionBilledMonthRenew = 305,

        [AnalyticEventDescription("Payment transaction billed year Renew")]
        PaymentTransactionBilledYearRenew = 306,

        [AnalyticEventDescription("Onboarding Mainscreen Premium BTN pressed")]
        OnboardingMainscreenPremiumBTNpressed = 307,

        [AnalyticEventDescription("Premium screen manual sale")]
        PremiumScreenManualSale = 308,

        [AnalyticEventDescription("Platinum Pitch BTN pressed")]
        PlatinumPitchBtnPressed = 309,

        [AnalyticEventDescription("Snippet Upgrade Sale Shown")]
        SnippetUpgradeSaleShown = 310,

        [AnalyticEventDescription("Snippet Trial Shown")]
        SnippetTrialShown = 311,

        [AnalyticEventDescription("Premium Screen BTN pressed")]
        PremiumScreenBtnPressed = 312,

        /// <summary>
        /// The two web gift popup members here take 313 and 314. WebGiftApplied and
        /// Web_Gift_StartPopup_Open at 405 and 406 are separate values.
        /// </summary>
        [AnalyticEventDescription("Gift March2017 Popup Shown")]
        WebGiftMarch2017PopupShown = 313,

        [AnalyticEventDescription("Gift March2017 Popup Response")]
        WebGiftMarch2017PopupResponse = 314,
        
        [AnalyticEventDescription("Push notification received")]
        PushNotificationReceived = 315,

        /// <summary>
        /// From here to the end, the names switch style, some with underscores and some in all
        /// capitals, and the labels follow the names closely with spaces between words. ToString
        /// keeps the underscores, so AddGoal_Save prints as AddGoal_Save while its label reads "Add
        /// Goal Save".
        /// </summary>
        [AnalyticEventDescription("Add Goal Save")]
        AddGoal_Save = 316,

        [AnalyticEventDescription("Add Transaction Back Pressed")]
        AddTransactionBackPressed = 317,

        [AnalyticEventDescription("Add Transaction Btn Click")]
        AddTransactionBtnClick = 318,

        [AnalyticEventDescription("Add Transaction First Gain Transaction")]
        AddTransactionFirstGainTransaction = 319,

        [AnalyticEventDescription("Add Transaction Note Click")]
        AddTransactionNoteClick = 320,

        [AnalyticEventDescription("Add Transaction Repeat Click")]
        AddTransactionRepeatClick = 321,

        [AnalyticEventDescription("App Launch Time")]
        App_Launch_Time = 322,

        [AnalyticEventDescription("Bank Setup Edit Income")]
        BankSetup_EditIncome = 323,

        [AnalyticEventDescription("Clicking Premium Btn")]
        ClickingPremiumBtn = 324,

        [AnalyticEventDescription("Close App Store")]
        CloseAppStore = 325,

        [AnalyticEventDescription("Create Transaction SMS")]
        CreateTransaction_SMS = 326,

        [AnalyticEventDescription("Edit Category Clicked")]
        EditCategoryClicked = 327,

        [AnalyticEventDescription("Edit Category In Balance Checked")]
        EditCategory_InBalance_Checked = 328,

        [AnalyticEventDescription("Edit Category In Balance Unchecked")]
        EditCategory_InBalance_Unchecked = 329,

        [AnalyticEventDescription("Exported")]
        Exported = 330,

        /// <summary>
        /// FIRST_TIME_APP_LAUNCH at 331 and FirstPageLoadAfterInstall at 332 are separate from
        /// FirstAppStart at 1. Code that checks for one of these values does not see the others.
        /// </summary>
        [AnalyticEventDescription("FIRST TIME APP LAUNCH")]
        FIRST_TIME_APP_LAUNCH = 331,

        [AnalyticEventDescription("First Page Load After Install")]
        FirstPageLoadAfterInstall = 332,

        [AnalyticEventDescription("First Time From Welcome Screen")]
        FirstTimeFromWelcomeScreen = 333,

        [AnalyticEventDescription("Go To Profile Premium Screen")]
        GoToProfilePremiumScreen = 334,

        [AnalyticEventDescription("Help Pressed Android Accounts Currency")]
        Help_PressedAndroidAccountsCurrency = 335,

        [AnalyticEventDescription("Log Last Transaction Close")]
        LogLastTransaction_Close = 336,

        [AnalyticEventDescription("Login From Welcome Screen")]
        LoginFromWelcomeScreen = 337,

        [AnalyticEventDescription("Login Welcome Finish")]
        LoginWelcome_Finish = 338,

        [AnalyticEventDescription("Login Welcome Start")]
        LoginWelcome_Start = 339,

        [AnalyticEventDescription("Login Start")]
        Login_Start = 340,

        [AnalyticEventDescription("Login Success")]
        Login_Success = 341,

        /// <summary>
        /// The drawer clicks take 342 to 348, and each has its own value apart from the left-menu
        /// icons at 93 to 101. Main_Screen_Launch at 349 follows them directly.
        /// </summary>
        [AnalyticEventDescription("Main Screen Drawer Click Daily Bill")]
        MainScreen_DrawerClick_DailyBill = 342,

        [AnalyticEventDescription("Main Screen Drawer Click Help")]
        MainScreen_DrawerClick_Help = 343,

        [AnalyticEventDescription("Main Screen Drawer Click History")]
        MainScreen_DrawerClick_History = 344,

        [AnalyticEventDescription("Main Screen Drawer Click Pie Stat")]
        MainScreen_DrawerClick_PieStat = 345,

        [AnalyticEventDescription("Main Screen Drawer Click Profile")]
        MainScreen_DrawerClick_Profile = 346,

        [AnalyticEventDescription("Main Screen Drawer Click Settings")]
        MainScreen_DrawerClick_Settings = 347,

        [AnalyticEventDescription("Main Screen Drawer Click Sms")]
        MainScreen_DrawerClick_Sms = 348,

        [AnalyticEventDescription("Main Screen Launch")]
        Main_Screen_Launch = 349,

        [AnalyticEventDescription("Market Open From Rate Up Popup")]
        MarketOpenFromRateUpPopup = 350,

        [AnalyticEventDescription("Mobile Public Home Screen Push Pitch Payment")]
        MobilePublicHomeScreenPushPitchPayment = 351,

        [AnalyticEventDescription("NAV LATEST PREMIUM TOUCHED")]
        NAV_LATEST_PREMIUM_TOUCHED = 352,

        [AnalyticEventDescription("News Button Click")]
        NewsButtonClick = 353,

        [AnalyticEventDescription("News Card Swiped")]
        NewsCardSwiped = 354,

        [AnalyticEventDescription("Onboarding Email Appear")]
        OnboardingEmail_Appear = 355,

        [AnalyticEventDescription("Onboarding Email Done Subscribe")]
        OnboardingEmail_DoneSubscribe = 356,

        [AnalyticEventDescription("Onboarding Email On Subscribe Completed")]
        OnboardingEmail_OnSubscribeCompleted = 357,

        [AnalyticEventDescription("Onboarding Setup Balance Changed")]
        OnboardingSetup_BalanceChanged = 358,

        [AnalyticEventDescription("Onboarding Setup Next With Balance")]
        OnboardingSetup_Next_WithBalance = 359,

        [AnalyticEventDescription("Open Account")]
        OpenAccount = 360,

        [AnalyticEventDescription("Open Bill")]
        OpenBill = 361,

        [AnalyticEventDescription("Open Budget")]
        OpenBudget = 362,

        [AnalyticEventDescription("PROFILE TAP BUY PREMIUM")]
        PROFILE_TAP_BUY_PREMIUM = 363,

        [AnalyticEventDescription("PROFILE TAP EXTEND PREMIUM")]
        PROFILE_TAP_EXTEND_PREMIUM = 364,

        /// <summary>
        /// PaymentBilled at 365 is yet another billing value, distinct from
        /// PaymentTransactionBilled at 90 and from the per-period billed members.
        /// </summary>
        [AnalyticEventDescription("Payment Billed")]
        PaymentBilled = 365,

        [AnalyticEventDescription("Premium Buttons Old Shown")]
        PremiumButtonsOldShown = 366,

        [AnalyticEventDescription("Premium One Month CTAClicked")]
        PremiumOneMonthCTAClicked = 367,

        [AnalyticEventDescription("Premium One Year CTAClicked")]
        PremiumOneYearCTAClicked = 368,

        [AnalyticEventDescription("Premium Price Tooltip")]
        PremiumPriceTooltip = 369,

        /// <summary>
        /// PremiumScreenShown at 370 is distinct from PremiumScreenShownALL at 162 and from the
        /// other shown variants at 164, 203 and 302.
        /// </summary>
        [AnalyticEventDescription("Premium Screen Shown")]
        PremiumScreenShown = 370,

        [AnalyticEventDescription("Premium Screen Unlimited Licence")]
        PremiumScreenUnlimitedLicence = 371,

        [AnalyticEventDescription("Premium Unlimited CTAClicked")]
        PremiumUnlimitedCTAClicked = 372,

        [AnalyticEventDescription("Press Delete Category")]
        PressDeleteCategory = 373,

        [AnalyticEventDescription("Purchase Screen Close")]
        PurchaseScreenClose = 374,

        /// <summary>
        /// PushReceived at 375 and PushNotificationReceived at 315 are two members with their own
        /// values. Code matching one does not match the other.
        /// </summary>
        [AnalyticEventDescription("Push Received")]
        PushReceived = 375,

        [AnalyticEventDescription("Rate Up Inner Popup")]
        RateUpInnerPopup = 376,

        [AnalyticEventDescription("Rate Up Popup")]
        RateUpPopup = 377,

        [AnalyticEventDescription("Registration")]
        Registration = 378,

        [AnalyticEventDescription("Registration Step1")]
        RegistrationStep1 = 379,

        [AnalyticEventDescription("SETTINGS TAP PREMIUM")]
        SETTINGS_TAP_PREMIUM = 380,

        [AnalyticEventDescription("SMS Notification Shown")]
        SMS_Notification_Shown = 381,

        [AnalyticEventDescription("Select Finance Choice Goal")]
        SelectFinanceChoice_Goal = 382,

        [AnalyticEventDescription("Showing Premium Buttons")]
        ShowingPremiumButtons = 383,

        [AnalyticEventDescription("Sms Settings Tuning Add")]
        SmsSettingsTuningAdd = 384,

        [AnalyticEventDescription("Sms Settings Wizard2nd Page Opened")]
        SmsSettingsWizard2ndPageOpened = 385,

        [AnalyticEventDescription("Sms Settings Wizard3rd Page Opened")]
        SmsSettingsWizard3rdPageOpened = 386,

        [AnalyticEventDescription("Sms Settings Wizard4th Page Opened")]
        SmsSettingsWizard4thPageOpened = 387,

        [AnalyticEventDescription("Sms Distribution Open Main")]
        Sms_Distribution_Open_Main = 388,

        [AnalyticEventDescription("Subscription Tutorial Open")]
        Subscription_Tutorial_Open = 389,

        [AnalyticEventDescription("Tap Close Goal Button")]
        TapCloseGoalButton = 390,

        [AnalyticEventDescription("Tap Return Goal Button")]
        TapReturnGoalButton = 391,

        [AnalyticEventDescription("Thanks For Puchase")]
        ThanksForPuchase = 392,

        [AnalyticEventDescription("Transaction Closed")]
        TransactionClosed = 393,

        [AnalyticEventDescription("Tx Percentage Tapped")]
        TxPercentageTapped = 394,

        [AnalyticEventDescription("Upgrade Button Pressed")]
        UpgradeButtonPressed = 395,

        [AnalyticEventDescription("Use Income Panel Tap Toolbar Expand")]
        UseIncomePanel_TapToolbarExpand = 396,

        [AnalyticEventDescription("View Sure Want To Cancel Goal")]
        ViewSureWantToCancelGoal = 397,

        /// <summary>
        /// Values 398 to 404 share one prefix and cover three layer-pitch buy buttons (month,
        /// unlimited and year). They also repeat, under the prefix, the touch points named at 352,
        /// 363, 364 and 380. Each prefixed member is its own value, so none of them matches its
        /// unprefixed counterpart.
        /// </summary>
        [AnalyticEventDescription("WALLET PROMO LAYER PITCH TAP BUY MONTH")]
        WALLET_PROMO_LAYER_PITCH_TAP_BUY_MONTH = 398,

        [AnalyticEventDescription("WALLET PROMO LAYER PITCH TAP BUY UNLIM")]
        WALLET_PROMO_LAYER_PITCH_TAP_BUY_UNLIM = 399,

        [AnalyticEventDescription("WALLET PROMO LAYER PITCH TAP BUY YEAR")]
        WALLET_PROMO_LAYER_PITCH_TAP_BUY_YEAR = 400,

        [AnalyticEventDescription("WALLET PROMO NAV LATEST PREMIUM TOUCHED")]
        WALLET_PROMO_NAV_LATEST_PREMIUM_TOUCHED = 401,

        [AnalyticEventDescription("WALLET PROMO PROFILE TAP BUY PREMIUM")]
        WALLET_PROMO_PROFILE_TAP_BUY_PREMIUM = 402,

        [AnalyticEventDescription("WALLET PROMO PROFILE TAP EXTEND PREMIUM")]
        WALLET_PROMO_PROFILE_TAP_EXTEND_PREMIUM = 403,

        [AnalyticEventDescription("WALLET PROMO SETTINGS TAP PREMIUM")]
        WALLET_PROMO_SETTINGS_TAP_PREMIUM = 404,

        /// <summary>
        /// WebGiftApplied at 405 and Web_Gift_StartPopup_Open at 406 close the enum, and 406 is the
        /// highest value in use. The compiler accepts two members with the same number, so a
        /// repeated value would go unreported and ToString would print just one of the two names
        /// for both.
        /// </summary>
        [AnalyticEventDescription("Web Gift Applied")]
        WebGiftApplied = 405,

        [AnalyticEventDescription("Web Gift Start Popup Open")]
        Web_Gift_StartPopup_Open = 406,
    }

}
