/*
 * Contract that maps one ProductId to another, plus a read-only bool IsForConfiguration flag.
 */
using EvdeRen.Purchases;

namespace EvdeRen.Droid.Premium.InAppProviders;

public interface IInAppProvider
{
    bool IsForConfiguration { get; }
    ProductId GetInappProductId(ProductId productId);
}
