/*
 * Lists regular sale variants with explicit values 0 to 2, so reordering the members keeps their
 * numbers.
 */
namespace EvdeRen.Logic.Sale
{
    public enum RegularSaleType
    {
        Default = 0,
        Promo = 1,
        MayProCamera = 2,
    }
}
