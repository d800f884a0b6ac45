/*
 * Swaps a base purchase product for its "Discrimination" variant when a stored new-user flag is
 * set and the device runs Android M or later. SetUserIsNewbee writes that flag to settings
 * storage. IsSuitForDiscrimination reads it together with the SDK level, and the public
 * GetProductId applies the result through the private mapping. Some products are returned
 * unchanged whatever the eligibility, and unlisted ones fall back to PremiumYear.
 */
namespace EvdeRen.Droid.Classes.Premium.Experiments
{
    using EvdeRen.Logic;
    using EvdeRen.Purchases;
    using Debug = System.Diagnostics.Debug;

    public class PriceDiscriminationManager : IPriceDiscriminationManager
    {
        /// <summary>
        /// Settings key for the new-user flag; the writer and the reader below must use the same
        /// key.
        /// </summary>
        private const string NewUser = "PriceDiscriminationNewUserSettingsStorageKey";
        private readonly ISettingsStorage settingsStorage;

        public PriceDiscriminationManager(ISettingsStorage settingsStorage)
        {
            this.settingsStorage = settingsStorage;
        }

        public ProductId GetProductId(ProductId productId)
        {
            return GetProductId(productId, this.IsSuitForDiscrimination());
        }

        /// <summary>
        /// With the default argument this marks the user eligible; passing false turns price
        /// discrimination off for later lookups.
        /// </summary>
        public void SetUserIsNewbee(bool isNew = true)
        {
            this.settingsStorage.SetBool(NewUser, isNew);
        }

        public bool IsSuitForDiscrimination()
        {
            // Both parts must hold: a flagged user on a device below API 23 still gets the regular
            // products.
            return this.settingsStorage.GetBool(NewUser) && Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.M;
        }

        /// <summary>
        /// Example: PremiumMonth gives PremiumMonthDiscrimination for an eligible user and
        /// PremiumMonth otherwise. PremiumYear, PlatinumYear, PremiumYear4DayOD,
        /// PremiumYearSnippetAndOD, PremiumUnlim25 and PremiumUnlim50 come back unchanged either
        /// way.
        /// </summary>
        private static ProductId GetProductId(ProductId productId, bool isSuitDiscrimination)
        {
            switch (productId)
            {
                case ProductId.PremiumYear:
                    return ProductId.PremiumYear;
                case ProductId.PremiumMonth:
                    return isSuitDiscrimination ? ProductId.PremiumMonthDiscrimination : productId;
                case ProductId.PlatinumMonth :
                    return isSuitDiscrimination ? ProductId.PlatinumMonthDiscrimination : productId;
                case ProductId.PremiumUnlim50 :
                    return productId;
                case ProductId.PremiumUnlim25AND50 :
                    return isSuitDiscrimination ? ProductId.PremiumUnlim25ANDODDiscrimination : productId;
                case ProductId.PremiumUnlim25OD:
                    return isSuitDiscrimination ? ProductId.PremiumUnlim25ODDiscrimination : productId;
                case ProductId.PlatinumYear:
                    return ProductId.PlatinumYear;
                case ProductId.PremiumYear4DayOD :
                    return ProductId.PremiumYear4DayOD;
                case ProductId.PremiumUnlimWallet:
                    return isSuitDiscrimination ? ProductId.PremiumUnlimWalletDiscrimination : productId;
                case ProductId.RegularSale:
                    return isSuitDiscrimination ? ProductId.RegularSaleDiscrimination : productId;
                case ProductId.PremiumUnlimOD:
                    return isSuitDiscrimination ? ProductId.PremiumUnlimODDiscrimination : productId;
                case ProductId.PlatinumTrial7InAppTrialLastSnippet :
                    return isSuitDiscrimination ? ProductId.PlatinumTrial7InAppTrialLastSnippetDiscrimination : productId;
                case ProductId.PremiumYearSnippetAndOD:
                    return ProductId.PremiumYearSnippetAndOD;
                case ProductId.PremiumUnlim25:
                    return ProductId.PremiumUnlim25;
                // Any product not listed, including the Discrimination variants themselves, maps
                // to PremiumYear whatever the eligibility; passing PremiumMonthDiscrimination back
                // in yields PremiumYear.
                default:
                    return ProductId.PremiumYear;
            }
        }
    }
}
