/*
 * Display model for one transaction row. The amount arrives already formatted as text, together
 * with the color chosen for it. The four layout flags (IsFirstInSection, IsLastInFeedSection,
 * IsLastInHistorySection, IsCardItself) are not constructor arguments; they are set after
 * construction from the row's neighbours in the list.
 */
using System;
using Android.Graphics;
using Logic.Feed.Cards;

namespace Feed.Model
{
    public class TransactionCardModel : IModelCard, ICard
    {
        /// <summary>
        /// The comment argument is stored as Note and isOpenDebt as IsOpenedDebt. The deleted
        /// argument defaults to false when omitted.
        /// </summary>
        public TransactionCardModel(DateTime date, string transactionUid, string source, string destination, string amount, Color amountColor,
            string tagLine, string comment, int order, bool isComplete, bool fromRepeating, bool isClosedDebt, bool isOpenDebt, bool forFeed, bool isBankAccount, bool deleted = false)
        {
            Date = date;
            TransactionUid = transactionUid;
            Source = source;
            Destination = destination;
            Amount = amount;
            AmountColor = amountColor;
            TagLine = tagLine;
            Note = comment;
            Order = order;
            IsComplete = isComplete;
            FromRepeating = fromRepeating;
            IsClosedDebt = isClosedDebt;
            IsOpenedDebt = isOpenDebt;
            ForFeed = forFeed;
            Deleted = deleted;
            IsBankAccount = isBankAccount;
        }

        public DateTime Date { get; private set; }
        public string TransactionUid { get; private set; }
        public string DisplayedCategoryUid { get; private set; }
        public string Source { get; private set; }
        public string Destination { get; private set; }
        /// <summary>
        /// Preformatted display text, not a number; sorting or arithmetic on it would act on the
        /// string.
        /// </summary>
        public string Amount { get; private set; }
        public Color AmountColor { get; private set; }
        public string TagLine { get; private set; }
        public string Note { get; private set; }
        public int Order { get; private set; }
        public bool IsComplete { get; private set; }
        /// <summary>
        /// The mapper writes these four flags after sorting, and the swipe drawing reads
        /// position-based layout decisions from the adapter.
        /// </summary>
        public bool IsFirstInSection { get; set; }
        public bool IsLastInFeedSection { get; set; }
        public bool IsLastInHistorySection { get; set; }
        public bool IsCardItself { get; set; }
        public bool IsClosedDebt { get; set; }
        public bool IsOpenedDebt { get; set; }
        public bool IsBankAccount { get; set; }

        public bool ForFeed { get; set; }
        public bool Deleted { get; set; }
        public bool FromRepeating { get; private set; }
    }
}
