namespace Logic.ABTesting
{
    public enum ABCTest2017MarchGroup
    {
        Standard = 0,
        ThreeYears = 1,
        Carousel = 2,
        None = 3
    }
}
