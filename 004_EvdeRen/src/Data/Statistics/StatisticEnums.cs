namespace Data.Statistics
{
    public enum StatisticType
    {
        Expenses,
        Income,
        ExpensesByTag,
        IncomeByTag,
        Expense,
        Incomes,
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
        Year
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
