/*
 * Numbers A/B test groups 0 to 10; Standard is 0, so an unset value reads as Standard, not None
 * (3).
 */
namespace Logic.ABTesting
{
    public enum ABCTest2017MarchGroup
    {
        Standard = 0,
        ThreeYears = 1,
        Carousel = 2,
        None = 3,
        ProductGroupA = 4,
        ForThirtyDays = 5,
        ForSevenDays = 6,
        ForFreeUpgrade = 7,
        Variant_C = 8,
        AlwaysShowBestValue = 9,
        Exp2 = 10
    }
}
