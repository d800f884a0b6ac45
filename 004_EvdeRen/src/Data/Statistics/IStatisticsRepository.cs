/*
 * Contract for statistics over transactions in a DateInterval: sums of expenses or income, net
 * income, and breakdowns by category, by tag and per account. Each result carries the period it
 * was asked for. Filter lists narrow the categories, accounts and tag names considered;
 * StatisticsRepository treats a null list like an empty one.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;

namespace Data.Statistics
{
    public interface IStatisticsRepository
    {
        StatisticValueDBWrapper GetExpensesSum(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        StatisticValueDBWrapper GetIncomeSum(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        /// <summary>
        /// Net income is the income sum minus the expense sum. Each sum uses its own category list,
        /// but both share the same account and tag filters.
        /// </summary>
        StatisticValueDBWrapper GetNetIncome(IEnumerable<string> incomeUIds, IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        IEnumerable<StatisticValueDBWrapper> GetExpensesForCategories(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        IEnumerable<StatisticValueDBWrapper> GetIncomesForCagories(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        IEnumerable<StatisticValueDBWrapper> GetExpensesForTags(IEnumerable<string> expenseUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        IEnumerable<StatisticValueDBWrapper> GetIncomesForTags(IEnumerable<string> incomeUIds, IEnumerable<string> accountUIds, IEnumerable<string> tagNames, DateInterval period);
        /// <summary>
        /// Per account or goal, the amount is outflow minus inflow; no tag filter applies here.
        /// </summary>
        IEnumerable<StatisticValueDBWrapper> GetExpenseAndIncomesForAccounts(IEnumerable<string> accountUIds, IEnumerable<string> goalUIds, DateInterval period);
    }
}
