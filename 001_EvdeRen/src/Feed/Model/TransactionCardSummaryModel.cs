/*
 * Display model for a day summary row. It stores the day's change as preformatted text and color.
 * It does not store a balance; it keeps a delegate that produces the formatted balance for a given
 * date when the view asks for it.
 */
using System;
using System.Threading.Tasks;
using Android.Graphics;
using Logic.Feed;
using Logic.Feed.Cards;

namespace Feed.Model
{
    public class TransactionCardSummaryModel : IModelCard, ICard
    {
        public TransactionCardSummaryModel(DateTime date, 
                                           Func<DateTime, Task<string>> getFormattedBalanceDelegate, 
                                           string formattedChange, 
                                           Color amountSummaryColor, 
                                           int order,
                                           bool balanceHidden)
        {
            Date = date;
            // The formattedChange argument is kept as FormattedSummary.
            FormattedSummary = formattedChange;
            SummaryColor = amountSummaryColor;
            GetFormattedBalanceDelegate = getFormattedBalanceDelegate;
            Order = order;
            BalanceHidden = balanceHidden;
        }

        public DateTime Date { get; private set; }
        /// <summary>
        /// Returns a task, so the balance is looked up only when a caller awaits it. With the
        /// mapper's delegate, dates after today yield "-".
        /// </summary>
        public Func<DateTime, Task<string>> GetFormattedBalanceDelegate { get; private set; }
        public string FormattedSummary { get; private set; }
        public Color SummaryColor { get; private set; }
        public int Order { get; private set; }
        public bool BalanceHidden { get; private set; }
    }
}
