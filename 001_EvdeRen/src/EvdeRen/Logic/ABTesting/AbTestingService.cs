/*
 * Assigns users to A/B test groups and keeps the results in settings storage, so a user stays in
 * the same group across launches. Group rolls use GetRandomInt, a number from 1 to 100, and
 * compare it against remote percentages or fixed ranges. Several answers are constants. The March
 * 2017 group can be overridden at read time by an installed package or by the sale state.
 */
using Android.App;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic.ABTesting;
using Evderen.Services.CommonLogic.RemoteConfig;
using Logic.ABTesting;
using Logic.RemoteConfig.Settings;
using Logic.SaleSpace;
using System;

namespace EvdeRen.Logic.ABTesting
{
    public class AbTestingService : IAbTestingService
    {
        private const string TrialSubscriptionAbTestValueKey = "TrialSubscriptionAbTestValueKey";
        
        private const string TrialLastSnippetAbTestValueKey = "TrialLastSnippetAbTestValueKey";
        /// <summary>
        /// Kept apart from the value key so that a stored false result can be told apart from no
        /// roll having been made yet.
        /// </summary>
        private const string TrialLastSnippetAbTestAlreadyDefinedKey = "TrialLastSnippetAbTestAlreadyDefinedKey";

        private const string ABC2017MarchTestValueKey = "ABC2017MarchTestValueKey";

        private const string ABTest2017AprilGroupValueKey = "ABTest2017AprilGroupValueKey";

        private readonly ISettingsStorage settingsStorage;
        private readonly IRemoteSetting<AutoRenewableABTestPercent> abPercentSetting;
        private readonly IRemoteSetting<LastSnippetTrialABTestPercent> lastSnippetTrialPercentSetting;
        private readonly IAndroidUtils androidUtils;
        private readonly ISaleManager saleManager;
        private readonly ISaleService saleService;

        public AbTestingService(
            ISettingsStorage settingsStorage,
            IRemoteSetting<AutoRenewableABTestPercent> abPercentSetting,
            IRemoteSetting<LastSnippetTrialABTestPercent> lastSnippetTrialPercentSetting,
            IAndroidUtils androidUtils,
            ISaleManager saleManager,
            ISaleService saleService
            )
        {
            this.saleService = saleService;
            this.saleManager = saleManager;
            this.androidUtils = androidUtils;
            this.lastSnippetTrialPercentSetting = lastSnippetTrialPercentSetting;
            this.abPercentSetting = abPercentSetting;
            this.settingsStorage = settingsStorage;
        }

        public bool ShowNewPremiumScreen()
        {
            return true;
        }

        public bool ShowNewPrices()
        {
            return false;
        }

        /// <summary>
        /// The first call rolls once and stores both keys, and later calls return the stored
        /// result. With a remote percent of 30, a roll of 25 gives true and a roll of 31 gives
        /// false. A disabled setting gives 0, so every roll of at least 1 gives false.
        /// </summary>
        public bool IsLastSnippetTrial()
        {
            var alreadyDefined = this.settingsStorage.GetBool(TrialLastSnippetAbTestAlreadyDefinedKey);
            var retVal = false;
            if (alreadyDefined)
            {
                retVal = this.settingsStorage.GetBool(TrialLastSnippetAbTestValueKey);
            }
            else
            {
                retVal = this.GetRandomInt() <= this.GetLastSnippetTrialPercent();
                this.settingsStorage.SetBool(TrialLastSnippetAbTestAlreadyDefinedKey, true);
                this.settingsStorage.SetBool(TrialLastSnippetAbTestValueKey, retVal);
            }

            return retVal;
        }

        public bool IsPurchasesRenewable()
        {
            // now there are no renewable subscriptions
            return false;
        }

        /// <summary>
        /// A disabled remote setting counts as 0 percent, whatever Percent holds.
        /// </summary>
        private int GetLastSnippetTrialPercent()
        {
            var result = this.lastSnippetTrialPercentSetting.GetValue();
            if (!result.Enabled)
            {
                return 0;
            }

            return result.Percent;
        }

        private int GetRenewablePurchasePercent()
        {
            var result = this.abPercentSetting.GetValue();
            if (!result.Enabled)
            {
                return 0;
            }

            return result.Percent;
        }

        public ABCTest2017MarchGroup GetTestGroupForUserMarch2017()
        {
			// Users with the checked package installed, or with the sale enabled but no sale to
			// show, get ForThirtyDays regardless of the stored group.
			if (
                this.androidUtils.IsAppInstalled(Application.Context, "ru.cardsmobile.mw3")
                || (this.saleManager.IsSaleEnabled() && !this.saleService.NeedShowSale))
				return ABCTest2017MarchGroup.ForThirtyDays;

            return (ABCTest2017MarchGroup)this.settingsStorage.GetInt(ABC2017MarchTestValueKey);
        }

        /// <summary>
        /// When none is set the group is stored as None; otherwise a roll picks it.
        /// </summary>
        public void SetTestGroupForUserMarch2017(bool none = false)
        {
            if (none)
            {
                this.settingsStorage.SetInt(ABC2017MarchTestValueKey, (int)ABCTest2017MarchGroup.None);
                return;
            }

            var random = GetRandomInt();
            var retVal = ABCTest2017MarchGroup.ForThirtyDays;

            // Rolls from 1 to 32 give ForThirtyDays and rolls from 34 to 65 give ForSevenDays.
            // Rolls of 33 and of 66 to 100 fall to ForFreeUpgrade.
            if (random >= 1 && random < 33)
                retVal = ABCTest2017MarchGroup.ForThirtyDays;
            else if (random >= 34 && random < 66)
                retVal = ABCTest2017MarchGroup.ForSevenDays;
            else
                retVal = ABCTest2017MarchGroup.ForFreeUpgrade;

            this.settingsStorage.SetInt(ABC2017MarchTestValueKey, (int)retVal);
        }

        private int GetRandomInt()
        {
            // Next(1, 101) excludes the upper bound, so results run from 1 to 100.
            var random = new Random();
            return random.Next(1, 101);
        }
        #region 2017 April

        public ABTest2017AprilGroup GetTestGroup2017April()
        {
            return (ABTest2017AprilGroup)this.settingsStorage.GetInt(ABTest2017AprilGroupValueKey);
        }

        public void SetTestGroup2017April()
        {
            // Every caller is put in group B, and nothing is rolled.
            this.settingsStorage.SetInt(ABTest2017AprilGroupValueKey, (int)ABTest2017AprilGroup.B);
        }
        #endregion
    }
}
