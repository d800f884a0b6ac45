/*
 * Supplies two titled, colored amounts for a category's period statistics card; AppropriateFor
 * tells which CategoryType a helper serves.
 */
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using EvdeRen.Data.Common;

namespace Logic.Feed
{
    public interface IPeriodStatisticsCardDisplayHelper
    {
        bool AppropriateFor(CategoryType type);

        string GetFirstTitle();

        Color GetFirstColor();
        decimal GetFirstAmount(Category category);

        string GetSecondTitle();

        Color GetSecondColor();
        decimal GetSecondAmount(Category category);
    }
}
