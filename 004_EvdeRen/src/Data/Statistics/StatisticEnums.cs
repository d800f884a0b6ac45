/*
 * Enumerations for statistics: the kind of figure computed, the chart form, the period covered and
 * an additional figure shown with it.
 */
namespace Data.Statistics
{
    /// <summary>
    /// Members take consecutive values from zero in declaration order, so inserting one in the
    /// middle shifts the numbers of all later members.
    /// </summary>
    public enum StatisticType
    {
        Expenses,
        Income,
        ExpensesByTag,
        IncomeByTag,
        Expense,
        IncomeAndExpense,
        IncomesAndExpense,
        NetIncome,
        NetWorth,
        CashFlow,
        ExpenseTags,
        IncomeTags,
        TagExpense,
        TagIncome,
        TagNeutral,
        CategoryExpense,
        CategoryIncome,
        Sum,
        Amount,
        AmountShared,
        Remainders,
        InBudgetOnly,
        Total,
        Month,
        Week,
        Year,
        // another name the code gives to the same kind: set under one name and read under another
        Incomes = Income
    }

    public enum ChartType
    {
        Bar,
        Pie,
        Sunburst,
        Categories,
        ExpenseTags
    }

    public enum StatisticPeriodType
    {
        /// <summary>
        /// Default is zero, the value an uninitialised field of this type holds.
        /// </summary>
        Default,
        Day,
        Week,
        Month,
        Quarter,
        Year,
        Custom
    }

    public enum AdditionalStatisticType
    {
        None,
        Average,
        Total,
        Max,
        Min,
        Percents,
        Budget,
        Sum
    }
}
