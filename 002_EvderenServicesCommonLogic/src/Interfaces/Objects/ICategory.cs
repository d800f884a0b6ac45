/*
 * Describes the mutable category record used by the budget and colour services. It covers limit
 * amounts, current totals, the creation date, goal, balance and deletion flags, a currency id and
 * a parent referenced by Uid.
 */
using System;
using Evderen.Services.CommonLogic.Enums;

namespace Evderen.Services.CommonLogic.Interfaces.Objects
{
    public interface ICategory
    {
        string Uid { get; set; }
        CategoryType CategoryType { get; set; }
        decimal PeriodizedLimitAmount { get; set; }
        decimal LimitAmount { get; set; }
        decimal Amount { get; set; }
        decimal CurrentAmount { get; set; }
        DateTime CreatedDate { get; set; }
        bool GoalClosed { get; set; }
        bool ExceptFromBalance { get; set; }
        bool Deleted { get; set; }
        string CurrencyId { get; set; }
        string ParentUid { get; set; }
    }
}
