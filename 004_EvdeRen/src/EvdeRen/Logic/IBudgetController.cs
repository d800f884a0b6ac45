/*
 * Declares budget operations: read the current BudgetData, update and recalculate it, get the
 * balance at a date and change the base currency. BudgetUpdated carries the new data.
 */
using System;
using Evderen.Services.CommonLogic.Budgeting;

namespace EvdeRen.Logic
{
    public interface IBudgetController
    {
        event Action<BudgetData> BudgetUpdated;

        BudgetData GetCurrentBudget();

        void UpdateBudget();

        decimal GetBalance(DateTime date);

        void RecalculatePeriodizedLimits();

        void RecalculateAmounts();

        void ChangeBaseCurrency(string currencyId);
    }
}
