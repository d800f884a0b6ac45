/*
 * Numbers test groups with None as 0, so an unset value reads as None.
 */
namespace Logic.ABTesting
{
    public enum ABTest2017AprilGroup
    {
        None = 0,

        Standard = 1,

        ThreeMonth = 2,

        B = 3,

        Promopage = 4,
    }
}
