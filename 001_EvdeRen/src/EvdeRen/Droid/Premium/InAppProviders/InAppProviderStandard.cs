/*
 * Supplies the standard product set, chosen when no wallet promo, sale or sale-manager offer is
 * active, as reported by IsForConfiguration. GetInappProductId maps a requested base product to
 * the SKU actually offered. Monthly and unknown requests start from the 299 monthly product and go
 * through an A/B helper inherited from the base class. Yearly passes straight through, and forever
 * goes through a second A/B helper. Every result is then passed through the price-discrimination
 * manager.
 */
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Classes.Premium.InAppProviders;
using EvdeRen.Droid.Utils;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Purchases;
using Logic.ABTesting;
using Logic.SaleSpace;

namespace EvdeRen.Droid.Premium.InAppProviders
{
    public class InAppProviderStandard : BaseInAppProvider, IInAppProvider
    {
        private const ABCTest2017MarchGroup testGroup = ABCTest2017MarchGroup.ProductGroupA;

        private readonly IAndroidUtils androidUtils;
        private readonly ISaleService saleService;
        private readonly ISaleManager saleManager;
        private readonly IPriceDiscriminationManager priceDiscriminationManager;
        private readonly IAbTestingService abTestingService;

        public InAppProviderStandard(IAndroidUtils androidUtils, ISaleService saleService, ISaleManager saleManager, 
                                     IPriceDiscriminationManager priceDiscriminationManager, IAbTestingService abTestingService) : base(androidUtils, abTestingService)
        {
            this.abTestingService = abTestingService;
            this.priceDiscriminationManager = priceDiscriminationManager;
            this.saleManager = saleManager;
            this.saleService = saleService;
            this.androidUtils = androidUtils;
        }

        public bool IsForConfiguration
        {
            // True only when all three offers are off, which makes this the fallback when a
            // selector such as PlatinumPitchFactory takes the first provider reporting true.
            get { return !IsWalletPromoEnabled() && !saleService.NeedShowSale && !saleManager.IsSaleEnabled(); }
        }

        public ProductId GetInappProductId(ProductId baseProductId)
        {
            switch (baseProductId)
            {
                case ProductId.Product1Month:
                    return this.priceDiscriminationManager.GetProductId(GetProductIdConsideringABApril2017(ProductId.Product1Month_299));

                case ProductId.Product1Year:
                    return this.priceDiscriminationManager.GetProductId(ProductId.Product1Year);

                case ProductId.ProductForever:
                    return this.priceDiscriminationManager.GetProductId(GetProductIdConsideringABCMarch2017(ProductId.ProductForever));

                // Any product not listed falls back to the same monthly path as Product1Month.
                default:
                    return this.priceDiscriminationManager.GetProductId(GetProductIdConsideringABApril2017(ProductId.Product1Month_299));
            }
        }
    }
}
