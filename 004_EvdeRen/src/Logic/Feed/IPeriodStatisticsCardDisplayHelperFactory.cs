/*
 * Returns the period statistics display helper for a given CategoryType.
 */
using Evderen.Services.CommonLogic.Enums;

namespace Logic.Feed
{
    public interface IPeriodStatisticsCardDisplayHelperFactory
    {
        IPeriodStatisticsCardDisplayHelper FromType(CategoryType type);
    }
}
