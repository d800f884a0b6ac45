/*
 * Queries and controls sale state: whether a sale is enabled and which type it is, premium license
 * and upgrade checks, and tracking of whether the premium pitch was shown. It also covers
 * activation from a push and whether remote settings exist; InterfaceAvailable is the only
 * settable property.
 */
using EvdeRen.Logic.Sale;

namespace Logic.SaleSpace
{
    public interface ISaleManager
    {
        bool InterfaceAvailable { get; set; }

        bool HasBeenDeactivated { get; }

        bool IsSaleEnabled();

        void SetPitchShown();

        bool NeedShowPremiumPitch();

        bool IsUpgradeFromPremium();

        bool HasPremiumLicense();

        void ActivateSaleFromPush();

        bool HasRemoteSettings();

        RegularSaleType GetSaleType();
    }
}
