/*
 * Wraps a transaction for display in one category's history. The constructor derives the values
 * that depend only on the transaction and the category, and the caller fills the remaining
 * settable fields.
 */
namespace EvdeRen.Data
{
    public class TransactionHistory
    {
        public TransactionHistory(Transaction transaction, Category category)
        {
            Transaction = transaction;
            // With a null category this is false, so the destination side is used.
            IsInSourceCategory = category != null && transaction.SourceUid == category.Uid;
            // The amount comes from whichever side the category is on. For example, SourceUid "A"
            // with category "A" gives SourceAmount, and any other category gives
            // DestinationAmount.
            TransactionAmount = IsInSourceCategory ? transaction.SourceAmount : transaction.DestinationAmount;
            // A transaction with no completion state shows as not complete.
            IsComplete = transaction.IsComplete ?? false;
            FromRepeating = !string.IsNullOrEmpty(transaction.RepeatingParentId);
        }

        public Transaction Transaction { get; }
        public bool IsInSourceCategory { get; }
        public decimal TransactionAmount { get; }
        public bool IsPositive { get; set; }
        public bool IsNeutral { get; set; }
        public bool IsClosedDebt { get; set; }
        public bool IsOpenedDebt { get; set; }
        public bool ForFeed { get; set; }
        public bool IsBankAccount { get; set; }
        public bool IsComplete { get; set; }
        public bool FromRepeating { get; set; }
        public string Amount { get; set; }
        public string SourceCategoryName { get; set; }
        public string DestinationCategoryName { get; set; }
        public string AdditionalInfo { get; set; }
    }
}
