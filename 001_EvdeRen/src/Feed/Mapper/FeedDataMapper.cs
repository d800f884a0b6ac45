/*
 * Turns domain feed cards into display models for the feed list. ProcessCards sorts cards newest
 * first and sends each one to the Transform overload for its exact runtime type. Before the first
 * day summary of a date not yet in the caller's header set, it inserts a header model. It then
 * regroups the models by calendar date, orders them by Order within each date, and sets the
 * position flags that decide how transaction rows are drawn. Setup must run before day summaries
 * or transactions are transformed, because it loads the three colors those models carry. Balance
 * lookups are deferred to a delegate that calls the cash flow and currency services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.Graphics;
using EvdeRen.Data;
using EvdeRen.Data.Feed;
using EvdeRen.Droid.Classes.Feed.Model;
using EvdeRen.Logic.License;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Common;
using Feed.Model;
using Logic.CashFlow;
using Logic.Feed.Cards;

namespace Feed.Mapper
{
    public class FeedDataMapper : IFeedDataMapper
    {
        /// <summary>
        /// Default Color values until Setup reads them from resources.
        /// </summary>
        private Color neutralColor;
        private Color greenColor;
        private Color redColor;
        private bool isForFeed;
        private readonly ILicenseManager licenseManager;
        private readonly ICashFlowService cashFlowService;
        private readonly ICurrencyService currencyService;

        public FeedDataMapper(ILicenseManager licenseManager, ICashFlowService cashFlowService, ICurrencyService currencyService)
        {
            this.currencyService = currencyService;
            this.licenseManager = licenseManager;
            this.cashFlowService = cashFlowService;
        }

        /// <summary>
        /// Call once with a live context before ProcessCards or the Transform overloads that pick
        /// colors; otherwise every amount gets a default Color.
        /// </summary>
        public void Setup(Context context, bool isForFeed = true)
        {
            neutralColor = context.Resources.GetColor(Resource.Color.text_gray);
            greenColor = context.Resources.GetColor(Resource.Color.green);
            redColor = context.Resources.GetColor(Resource.Color.red);
            this.isForFeed = isForFeed;
        }

        /// <summary>
        /// The headers collection is shared state: each header this call adds is recorded in it, so
        /// passing the same collection to later calls (for example, when loading further pages)
        /// prevents a second header for a date that is already shown.
        /// </summary>
        public List<IModelCard> ProcessCards(ICollection<ICard> cards, ICollection<DateTime> headers)
        {
            // Reassigning the parameter sorts a copy; the caller's collection keeps its order.
            cards = cards.OrderByDescending(c => c.Date).ToList();

            var processCards = new List<IModelCard>();
            foreach (var cardModel in cards)
            {
                // Matching on the exact type means subclasses of these card types, and any other
                // card type such as StatisticsCard, produce no model and are dropped.
                var type = cardModel.GetType();
                var subCards = new List<IModelCard>();
                if (type == typeof(DaySummaryCard))
                {
                    var daySummaryCard = cardModel as DaySummaryCard;
                    var daySummaryCardModel = Transform(daySummaryCard);
                    if (daySummaryCardModel != null)
                    {
                        subCards.Add(daySummaryCardModel);
                    }
                }
                else if (type == typeof(TransactionCard))
                {
                    var transactionCard = cardModel as TransactionCard;
                    if (transactionCard == null)
                    {
                        continue;
                    }
                    var transactionCardModel = Transform(transactionCard);
                    // Transform returns null for deleted transactions, so they are left out of the
                    // list.
                    if (transactionCardModel != null)
                    {
                        subCards.Add(transactionCardModel);
                    }
                }
                else if (type == typeof(FeedSnippetsCard))
                {
                    var feedSnippetsCard = cardModel as FeedSnippetsCard;
                    var feedSnippetsCardModel = Transform(feedSnippetsCard);

                    // Snippets can be emptied by license and type filtering; a card with no
                    // snippets left is not shown.
                    if (feedSnippetsCardModel.Snippets.Any())
                        subCards.Add(feedSnippetsCardModel);
                }
                else if (type == typeof(GoalManagementCard))
                {
                    var goalManagementCard = cardModel as GoalManagementCard;
                    var goalManagementCardModel = Transform(goalManagementCard);
                    subCards.Add(goalManagementCardModel);
                }
                else if (type == typeof(RepeatingHelpCard))
                {
                    var repeatingHelpCard = cardModel as RepeatingHelpCard;
                    var repeatingHelpCardModel = Transform(repeatingHelpCard);
                    subCards.Add(repeatingHelpCardModel);
                }

                // A header is only added when the day summary produced a model. It goes in before
                // that summary, so it comes first within its date after sorting.
                if (subCards.Count > 0)
                {
                    if (type == typeof (DaySummaryCard))
                    {
                        AddHeaderIfNeeded(headers, processCards, cardModel.Date.Date);
                    }

                    processCards.AddRange(subCards);
                }
            }

            var sortedCards = SortTransactionCards(processCards);
            SetupTransactionCardsBackground(sortedCards);
            return sortedCards;
        }

        /// <summary>
        /// A change of zero counts as positive and gets the green color. The balance is not
        /// computed here. GetFormattedBalanceAsync is passed as a delegate to be awaited later for
        /// the card's date. Order 2 places the summary after its day's transactions (order 1) once
        /// SortTransactionCards runs.
        /// </summary>
        public TransactionCardSummaryModel Transform(DaySummaryCard daySummaryCard)
        {
            var amountColor = daySummaryCard.Change >= 0 ? greenColor : redColor;
            return new TransactionCardSummaryModel(
                daySummaryCard.Date.Date,
                GetFormattedBalanceAsync,
                daySummaryCard.FormattedChange,
                amountColor,
                2,
                daySummaryCard.BalanceHidden);
        }

        /// <summary>
        /// The balance is fetched even for dates after today, but for those dates the display text
        /// is "-" and the fetched value is discarded.
        /// </summary>
        private async Task<string> GetFormattedBalanceAsync(DateTime date)
        {
            var balance = await cashFlowService.GetBalanceAsync(date);
            return date > DateTime.Now.Date ? "-" : currencyService.FormatMoney(balance);
        }

        /// <summary>
        /// Not reached from ProcessCards, which has no StatisticsCard branch.
        /// </summary>
        public StatisticsCardModel Transform(StatisticsCard statisticCard)
        {
            return new StatisticsCardModel(statisticCard.Date, 0);
        }

        /// <summary>
        /// Returns null for a deleted transaction, and ProcessCards then skips it. The order value
        /// 1 sorts transactions after headers and snippet, goal and help cards (order 0) and before
        /// the day summary (order 2).
        /// </summary>
        public TransactionCardModel Transform(TransactionCard transactionCard)
        {
            var history = transactionCard.History;
            var amountColor = CalculateAmountColor(history);

            if (history.Transaction.Deleted)
            {
                return null;
            }

            var model = new TransactionCardModel(
                history.Transaction.Date,
                history.Transaction.Uid,
                history.SourceCategoryName,
                history.DestinationCategoryName,
                history.Amount,
                amountColor,
                history.AdditionalInfo,
                history.Transaction.Note,
                1,
                history.IsComplete,
                history.FromRepeating,
                history.IsClosedDebt,
                history.IsOpenedDebt,
                history.ForFeed,
                history.IsBankAccount,
                history.Transaction.Deleted);
            return model;
        }

        /// <summary>
        /// Throws NullReferenceException on a null card. SmsRequest snippets are skipped while a
        /// YesPc license is active. Only Overspending, Tip, Goal and SmsRequest snippets are kept,
        /// and every other type is dropped.
        /// </summary>
        public FeedSnippetsCardModel Transform(FeedSnippetsCard feedSnippetsCard)
        {
            ValidateCard(feedSnippetsCard);
            var subCards = new List<FeedSnippetModel>();
            foreach (var feedSnippet in feedSnippetsCard.Snippets)
            {
                if (feedSnippet.Type == FeedSnippetType.SmsRequest
                    && licenseManager.HasLicense && licenseManager.LicenseType == LicenseType.YesPc)
                {
                    continue;
                }

                if (feedSnippet.Type == FeedSnippetType.Overspending
                    || feedSnippet.Type == FeedSnippetType.Tip
                    || feedSnippet.Type == FeedSnippetType.Goal 
                    || feedSnippet.Type == FeedSnippetType.SmsRequest)
                {
                    var feedSnippetModel = Transform(feedSnippetsCard.Date, feedSnippet);
                    subCards.Add(feedSnippetModel);
                }
            }

            return new FeedSnippetsCardModel(feedSnippetsCard.Date, subCards, 0);
        }

        /// <summary>
        /// Each snippet takes its date from the enclosing card, not from the snippet itself.
        /// </summary>
        public FeedSnippetModel Transform(DateTime date, FeedSnippet feedSnippet)
        {
            return new FeedSnippetModel(feedSnippet.UId,
                date,
                feedSnippet.Type,
                feedSnippet.Subject,
                feedSnippet.Icon,
                feedSnippet.Title,
                feedSnippet.Description,
                feedSnippet.BodyPicture,
                feedSnippet.ActionTitle,
                feedSnippet.ActionLink,
                feedSnippet.Priority,
                1);
        }



        public GoalManagementCardModel Transform(GoalManagementCard goalManagementCard)
        {
            return new GoalManagementCardModel(0,
                goalManagementCard.Date,
                goalManagementCard.AmountPercent,
                goalManagementCard.IsFullAmountAccumulated,
                goalManagementCard.GoalUid,
                goalManagementCard.Amount,
                goalManagementCard.LimitAmount);
        }

        /// <summary>
        /// The neutral flag wins over the positive flag: a neutral history is gray whatever
        /// IsPositive says, and otherwise a non-positive history is red.
        /// </summary>
        Color CalculateAmountColor(TransactionHistory transactionHistory)
        {
            if (!transactionHistory.IsNeutral)
            {
                if (!transactionHistory.IsPositive)
                {
                    return redColor;
                }
                return greenColor;
            }
            return neutralColor;
        }

        static void ValidateCard(object card)
        {
            if (card == null)
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Compares by calendar date, so two summaries at different times on the same day share one
        /// header. The header model has order 0 and therefore sorts first in its date group.
        /// </summary>
        static void AddHeaderIfNeeded(ICollection<DateTime> headers, ICollection<IModelCard> processCards, DateTime date)
        {
            if (!headers.Contains(date.Date))
            {
                processCards.Add(new HeaderCardModel(date, 0));
                headers.Add(date.Date);
            }
        }

        /// <summary>
        /// GroupBy keeps dates in order of first appearance (newest first, from ProcessCards), and
        /// OrderBy is stable, so models with equal Order keep their insertion order. Example: the
        /// models header(0), summary(2), tx(1), tx(1) for one day become header, tx, tx, summary.
        /// Grouping uses Date.Date, so a transaction's time of day does not split it from its day.
        /// </summary>
        static List<IModelCard> SortTransactionCards(IEnumerable<IModelCard> processedCards)
        {
            var sortedCards = new List<IModelCard>();
            var processedCardsGroupedByDate = processedCards.GroupBy(c => c.Date.Date);
            foreach (var processedCardGroup in processedCardsGroupedByDate)
            {
                var unordered = processedCardGroup.OrderBy(c => c.Order);
                sortedCards.AddRange(unordered);
            }

            return sortedCards;
        }

        /// <summary>
        /// Sets flags from each card's neighbours in the final list. Example with [header, T1, T2,
        /// summary]: T1 is first in its section; T2 is followed by a summary, so
        /// IsLastInFeedSection is true and IsLastInHistorySection is false. A lone transaction with
        /// a non-transaction, non-summary item (or the list end) on both sides gets IsCardItself.
        /// </summary>
        static void SetupTransactionCardsBackground(List<IModelCard> cards)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                var card = cards[i] as TransactionCardModel;
                if (card != null)
                {
                    var isFirstInSection = i - 1 < 0
                                           || (i - 1 >= 0 && (cards[i - 1] as TransactionCardModel) == null);
                    var isLastInSection = i + 1 >= cards.Count
                                          || (i + 1 < cards.Count && (cards[i + 1] as TransactionCardModel) == null);
                    card.IsFirstInSection = isFirstInSection;
                    card.IsLastInFeedSection = i + 1 < cards.Count && cards[i + 1] is TransactionCardSummaryModel;
                    card.IsLastInHistorySection = isLastInSection && !card.IsLastInFeedSection;
                    card.IsCardItself = isFirstInSection && isLastInSection && card.IsLastInHistorySection;
                }

                var feedSnippets = cards[i] as FeedSnippetsCardModel;
                if (feedSnippets != null)
                {
                    // Snippet cards get top padding unless they are at index 0 or directly follow
                    // a header.
                    feedSnippets.NeedPaddingAbove = i - 1 >= 0 && cards[i - 1] as HeaderCardModel == null;
                }
            }
        }

        public RepeatingHelpCardModel Transform(RepeatingHelpCard repeatingHelpCard)
        {
            return new RepeatingHelpCardModel(repeatingHelpCard.Date, 0);
        }
    }
}
