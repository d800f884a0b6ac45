/*
 * Picks the store product to offer while the regular-sale configuration applies.
 * IsForConfiguration decides whether this provider is used, and GetInappProductId maps a requested
 * base product to a sale product. Every result is passed through the price discrimination manager,
 * so eligible new users receive the Discrimination variant where one exists. The A/B adjustment
 * and the wallet-promo check come from BaseInAppProvider.
 */
using Android.Content;
using Android.Content.PM;
using Android.OS;
using AndroidX.AppCompat.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.ABTesting;
using EvdeRen.Purchases;
using EvdeRen.Droid.Classes.Premium.Experiments;
using EvdeRen.Droid.Premium.InAppProviders;
using EvdeRen.Droid.Utils;
using Logic.SaleSpace;
using Debug = System.Diagnostics.Debug;

namespace EvdeRen.Droid.Classes.Premium.InAppProviders
{
    public class InAppProviderRegularSale : BaseInAppProvider, IInAppProvider
    {
        private readonly IAbTestingService abTestingService;
        private readonly ISaleService saleService;
        private readonly ISaleManager saleManager;
        private readonly IAndroidUtils androidUtils;
        private readonly IPriceDiscriminationManager priceDiscriminationManager;

        public InAppProviderRegularSale(IAbTestingService abTestingService,
            ISaleService saleService,
            ISaleManager saleManager,
            IAndroidUtils androidUtils,
            IPriceDiscriminationManager priceDiscriminationManager)
            : base(androidUtils, abTestingService)
        {
            this.priceDiscriminationManager = priceDiscriminationManager;
            this.androidUtils = androidUtils;
            this.saleManager = saleManager;
            this.saleService = saleService;
            this.abTestingService = abTestingService;
        }

        /// <summary>
        /// Chosen only when the wallet promo is off, the sale service is not asking to show a sale,
        /// and the sale manager reports the sale as enabled. The wallet provider requires the promo
        /// on, so for one promo state the two never both apply.
        /// </summary>
        public bool IsForConfiguration => !IsWalletPromoEnabled() && !saleService.NeedShowSale && saleManager.IsSaleEnabled();

        public ProductId GetInappProductId(ProductId baseProductId)
        {
            switch (baseProductId)
            {
                case ProductId.PremiumYear:
                    // A yearly request is offered as PlatinumYear after the A/B adjustment.
                    // Discrimination then leaves PlatinumYear unchanged, so it can only alter a
                    // different product returned by the A/B step.
                    return priceDiscriminationManager.GetProductId(GetProductIdConsideringABApril2017(ProductId.PlatinumYear));
                case ProductId.PremiumMonth:
                    return priceDiscriminationManager.GetProductId(ProductId.PremiumMonth);
                case ProductId.PlatinumMonth:
                    // PlatinumMonth is sold as the RegularSale product, which becomes
                    // RegularSaleDiscrimination for eligible users.
                    return priceDiscriminationManager.GetProductId(ProductId.RegularSale);
                default:
                    // Unlisted requests get the same product as PremiumYear.
                    return priceDiscriminationManager.GetProductId(GetProductIdConsideringABApril2017(ProductId.PlatinumYear));
            }
        }
    }
}
