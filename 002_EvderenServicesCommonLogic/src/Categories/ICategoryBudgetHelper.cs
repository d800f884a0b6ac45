/*
 * Declares computing and storing a category's limit amount scaled to a given period length,
 * reading from or writing to an ICategory.
 */
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace Evderen.Services.CommonLogic.Categories
{
    public interface ICategoryBudgetHelper
    {
        decimal CalculatePeriodizedLimitAmount(ICategory category, DurationOfPeriod durationOfPeriod);
        void SetPeriodizedLimitAmount(ICategory category, decimal periodizedLimitAmount, DurationOfPeriod durationOfPeriod);
    }
}
