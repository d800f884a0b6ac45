/*
 * Choices for a transaction's date: now, yesterday or user-picked.
 */
namespace EvdeRen.Droid.Classes._Activities.AddTransactionScreen
{
    public enum TransactionDate
    {
        Now,
        Yesterday,
        UserSelected
    }
}
