/*
 * Maps the base product ids used on the premium screen to the purchasable ids used while the
 * Halloween sale runs. IsForConfiguration selects this provider: it holds only when the new
 * premium screen is on, the wallet package is not installed, the sale service does not ask to show
 * its sale, and the Halloween sale manager reports the sale enabled. Once selected,
 * GetInappProductId changes only PremiumForever, to PremiumForeverSale, and passes the other
 * listed ids through.
 */
using Android.App;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using Logic.HalloweenSale;

namespace EvdeRen.Droid.Classes.Premium.InAppProviders
{
    public class InAppProviderHalloweenSale : IInAppProvider
    {
        private readonly IAbTestingService abTestingService;
        private readonly ISaleService saleService;
        private readonly IHalloweenSaleManager halloweenSaleManager;

        private readonly IAndroidUtils androidUtils;

        public InAppProviderHalloweenSale(IAbTestingService abTestingService, ISaleService saleService,
            IHalloweenSaleManager halloweenSaleManager, IAndroidUtils androidUtils)
        {
            this.androidUtils = androidUtils;
            this.halloweenSaleManager = halloweenSaleManager;
            this.saleService = saleService;
            this.abTestingService = abTestingService;
        }

        /// <summary>
        /// The conditions are evaluated left to right and stop at the first false one, so the
        /// package check and both sale services are queried only when the new premium screen is
        /// enabled. It requires NeedShowSale to be false, while the inner-sale provider requires it
        /// to be true, so the two never both match.
        /// </summary>
        public bool IsForConfiguration => abTestingService.ShowNewPremiumScreen() 
                                          && !IsWalletPromoEnabled() 
                                          && !saleService.NeedShowSale 
                                          && halloweenSaleManager.IsSaleEnabled();

        /// <summary>
        /// Every listed id maps to itself except PremiumForever. An id that is not listed falls
        /// back to PremiumMonth, so an unexpected id yields the month product instead of throwing.
        /// </summary>
        public ProductId GetInappProductId(ProductId baseProductId)
        {
            switch (baseProductId)
            {
                case ProductId.PremiumMonth:
                    return ProductId.PremiumMonth;

                case ProductId.PremiumYear:
                    return ProductId.PremiumYear;

                case ProductId.PremiumForever:
                    return ProductId.PremiumForeverSale;

                case ProductId.PremiumUnlimitedInner:
                    return ProductId.PremiumUnlimitedInner;

                case ProductId.PremiumForeverAlg:
                    return ProductId.PremiumForeverAlg;

                case ProductId.PremiumUnlimitedAlg:
                    return ProductId.PremiumUnlimitedAlg;

                case ProductId.PremiumForeverSale:
                    return ProductId.PremiumForeverSale;

                case ProductId.PremiumMonthAlg:
                    return ProductId.PremiumMonthAlg;

                case ProductId.PremiumYearInner:
                    return ProductId.PremiumYearInner;

                default:
                    return ProductId.PremiumMonth;
            }
        }

        /// <summary>
        /// Repeats the base-class check because this type does not derive from BaseInAppProvider;
        /// both look for the same fixed package.
        /// </summary>
        private bool IsWalletPromoEnabled() => androidUtils.IsAppInstalled(Application.Context, "ru.cardsmobile.mw3");
    }
}
