/*
 * Maps a product id to another, marks the user new, and checks eligibility.
 */
namespace EvdeRen.Droid.Classes.Premium.Experiments
{
    using EvdeRen.Purchases;

    public interface IPriceDiscriminationManager
    {
        ProductId GetProductId(ProductId productId);

        void SetUserIsNewbee(bool isNew = true);

        bool IsSuitForDiscrimination();
    }
}
