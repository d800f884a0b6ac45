/*
 * Holds a start index and length of a run of transactions paired with an UpdateTransactionAction;
 * all three values are set only by the constructor.
 */
namespace Feed.Adapter
{
    public class TransactionRange
    {
        public int StartIndex { get; private set; }
        public int Length { get; private set; }
        public UpdateTransactionAction Action { get; private set; }

        public TransactionRange(int startIndex, int length, UpdateTransactionAction action)
        {
            StartIndex = startIndex;
            Length = length;
            Action = action;
        }
    }
}
