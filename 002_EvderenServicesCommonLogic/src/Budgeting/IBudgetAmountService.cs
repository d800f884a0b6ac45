/*
 * Contract for budget figures: GetBalance totals account-like categories, and GetBudget builds a
 * full BudgetData, taking its period start as a tick count.
 */
using System;
using System.Collections.Generic;

using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace Evderen.Services.CommonLogic.Budgeting
{
    public interface IBudgetAmountService
    {
        decimal GetBalance(DateTime timestamp, IEnumerable<ICategory> categories, string defaultCurrencyId);

        BudgetData GetBudget(DateTime timestamp, long periodStartsAt, IEnumerable<ICategory> categories, string defaultCurrencyId, DurationOfPeriod durationOfPeriod);
    }
}
