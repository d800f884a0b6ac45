namespace Evderen.Services.CommonLogic.Enums
{
    public enum CategoryType
    {
        Unknown = 0,
        Income,
        Account,
        Expense,
        ClassicGoal,
        DebtAccount,
        Goal,
        BankAccount
    }
}
