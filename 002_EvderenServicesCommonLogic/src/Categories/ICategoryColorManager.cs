/*
 * Declares how categories are assigned ExpenseColor values for a period, returned in a dictionary
 * keyed by string, with a period-dependent minimum transaction count tied to red.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Enums;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace Evderen.Services.CommonLogic.Categories
{
    public interface ICategoryColorManager
    {
        int GetMinTransactionCountForRedColor(DurationOfPeriod durationOfPeriod);

        Dictionary<string, ExpenseColor> ColorForExpenseFromService(DateTime fromDate, DurationOfPeriod durationOfPeriod, DateTime periodStartsAt,
            IEnumerable<ICategory> categories);
    }
}
