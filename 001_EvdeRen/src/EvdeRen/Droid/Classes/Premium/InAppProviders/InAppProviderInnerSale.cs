/*
 * Supplies the purchasable product ids while the inner sale is shown. It is selected when the
 * wallet package is absent and the sale service says the sale should be shown. GetInappProductId
 * maps each base id to its Inner variant and lets the base-class A/B helpers swap it for a
 * test-group alternative. It then passes the result through the price discrimination manager,
 * whose answer is what the method returns.
 */
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Logic.Services;
using EvdeRen.Purchases;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.Utils;
using Logic.SaleSpace;

namespace EvdeRen.Droid.Classes.Premium.InAppProviders
{
    public class InAppProviderInnerSale : BaseInAppProvider, IInAppProvider
    {
        private readonly IAbTestingService abTestingService;
        private readonly ISaleService saleService;
        private readonly ISaleManager saleManager;
        private readonly IAndroidUtils androidUtils;
        private readonly IPriceDiscriminationManager priceDiscriminationManager;

        public InAppProviderInnerSale(IAbTestingService abTestingService, ISaleService saleService,
            ISaleManager saleManager, IAndroidUtils androidUtils, IPriceDiscriminationManager priceDiscriminationManager)
        : base(androidUtils, abTestingService)
        {
            this.priceDiscriminationManager = priceDiscriminationManager;
            this.androidUtils = androidUtils;
            this.saleManager = saleManager;
            this.saleService = saleService;
            this.abTestingService = abTestingService;
        }

        /// <summary>
        /// Unlike the Halloween provider, this check consults neither the A/B test nor a sale
        /// manager; the wallet package check and NeedShowSale alone decide it.
        /// </summary>
        public bool IsForConfiguration => !IsWalletPromoEnabled() && this.saleService.NeedShowSale;

        /// <summary>
        /// For example, PremiumForever becomes PremiumUnlimitedInner, then PlatinumYear3Inner for
        /// users in the AlwaysShowBestValue group, and that id is handed to the price
        /// discrimination manager. PremiumYear skips the A/B helpers. Ids not listed fall back to
        /// PremiumMonthInner without the April remap.
        /// </summary>
        public ProductId GetInappProductId(ProductId productId)
        {
            switch (productId)
            {
                case ProductId.PremiumMonth:
                {
                        return priceDiscriminationManager.GetProductId(GetProductIdConsideringABApril2017(ProductId.PremiumMonthInner));
                }

                case ProductId.PremiumYear:
                {
                        return priceDiscriminationManager.GetProductId(ProductId.PremiumYearInner);
                }

                case ProductId.PremiumForever:
                {
                        return priceDiscriminationManager.GetProductId(GetProductIdConsideringABCMarch2017(ProductId.PremiumUnlimitedInner));
                }

                default:
                {
                        return priceDiscriminationManager.GetProductId(ProductId.PremiumMonthInner);
    }
            }
        }
    }
}
