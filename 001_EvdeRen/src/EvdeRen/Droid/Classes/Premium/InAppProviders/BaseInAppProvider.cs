/*
 * Shared base for in-app providers: it holds the Android utilities and the A/B testing service,
 * and it offers helpers that subclasses call to swap a requested product id for another one based
 * on the user's test group. Each helper returns its input unchanged unless the user is in the
 * matching group and the id is one of the two ids it remaps.
 */
using Android.App;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Droid.Premium.InAppProviders;
using Logic.ABTesting;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;

namespace EvdeRen.Droid.Classes.Premium.InAppProviders
{
    public class BaseInAppProvider
    {
        private readonly IAndroidUtils androidUtils;
        private readonly IAbTestingService abTestingService;

        public BaseInAppProvider(IAndroidUtils androidUtils, IAbTestingService abTestingService)
        {
            this.abTestingService = abTestingService;
            this.androidUtils = androidUtils;
        }

        /// <summary>
        /// True when the app with this fixed package name is installed on the device. Subclasses
        /// such as the inner-sale provider use it to decide whether they apply.
        /// </summary>
        protected bool IsWalletPromoEnabled() => androidUtils.IsAppInstalled(Application.Context, "ru.cardsmobile.mw3");

        /// <summary>
        /// Only the AlwaysShowBestValue group is remapped. For example, PremiumForever becomes
        /// PlatinumYear3Alg and PremiumUnlimitedInner becomes PlatinumYear3Inner, while every other
        /// id or group passes through.
        /// </summary>
        protected ProductId GetProductIdConsideringABCMarch2017(ProductId productId)
        {
            var groupForUserMarch2017 = this.abTestingService.GetTestGroupForUserMarch2017();
            if (groupForUserMarch2017 == ABCTest2017MarchGroup.AlwaysShowBestValue)
            {
                switch (productId)
                {
                    case ProductId.PremiumForever:
                        return ProductId.PlatinumYear3Alg;
                    case ProductId.PremiumUnlimitedInner:
                        return ProductId.PlatinumYear3Inner;
                }
            }

            return productId;
        }

        /// <summary>
        /// Follows the same pattern for the April test. In the Promopage group the one-month ids
        /// map to their three-month counterparts, for example PremiumMonthInner to
        /// PremiumMonth3Inner; otherwise the input is returned unchanged.
        /// </summary>
        protected ProductId GetProductIdConsideringABApril2017(ProductId oneMonthProductId)
        {
            var groupForUserMarch2017 = abTestingService.GetTestGroup2017April();
            if (groupForUserMarch2017 == ABTest2017AprilGroup.Promopage)
            {
                switch (oneMonthProductId)
                {
                    case ProductId.PremiumMonthOld:
                        return ProductId.PremiumMonth3Alg;
                    case ProductId.PremiumMonthInner:
                        return ProductId.PremiumMonth3Inner;
                }
            }

            return oneMonthProductId;
        }
    }
}
