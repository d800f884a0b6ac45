/*
 * Keeps the in-memory list of feed cards behind FeedAdapter: it pages cards in from IFeedService
 * period by period, maps them through IFeedDataMapper, and rebuilds single days after deletes,
 * restores and edits. Setup must run first, since internalCards and headers are null until then.
 * Every day rebuild follows the same steps: RemoveCardsOnDate strips the day's cards and records
 * where they began, the day is fetched and mapped again, and the result is inserted at that index.
 * Each rebuild returns TransactionRange values telling the adapter what changed.
 * lastDeletedTransaction and currentSwipePosition are shared between the swipe, delete and restore
 * calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Evderen.Services.CommonLogic.Common;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Transactions.Repeating;
using Feed.Mapper;
using Feed.Model;
using Logic.Feed;
using Logic.Feed.Cards;
using Logic.Statistics;

namespace Feed.Adapter
{
    public class FeedAdapterDataManager : IFeedAdapterDataManager
    {
        private const string Tag = "FeedAdapterDataManager";
        private readonly IFeedService feedService;
        private readonly IFeedDataMapper feedMapper;
        private readonly ITransactionController transactionController;
        private readonly IRecentlyDeletedTransactionController recentlyDeletedTransactionService;
        private readonly ICategoryUiController categoryController;
        /// <summary>
        /// Index the right-swiped card was taken from. It stays -1 until the first right swipe.
        /// </summary>
        private int currentSwipePosition { get; set; }
        private List<ICard> internalCards;
        /// <summary>
        /// Dates passed to the mapper on every ProcessCards call. RemoveHeaderIfExist drops a date
        /// from this list before that day is rebuilt.
        /// </summary>
        private List<DateTime> headers;
        private DateTime _earliestTransactionDate;
        private IEnumerable<string> categoryUids;
        /// <summary>
        /// The last period returned by GetNextPeriod. A null value makes paging start over.
        /// </summary>
        private DateInterval? _lastLoadedPeriod;
        /// <summary>
        /// Holds the last card removed by either swipe direction, so each swipe overwrites what the
        /// other saved.
        /// </summary>
        private ICard lastDeletedTransaction;
        private readonly IStatisticsController statisticsController;
        private readonly IRepeatingTransactionService repeatingTransactionService;

        public FeedAdapterDataManager(IFeedService feedService,
            IFeedDataMapper feedMapper,
            ITransactionController transactionController,
            IRecentlyDeletedTransactionController recentlyDeletedTransactionService,
            ICategoryUiController categoryController,
            IStatisticsController statisticsController,
            IRepeatingTransactionService repeatingTransactionService)
        {
            this.repeatingTransactionService = repeatingTransactionService;
            this.statisticsController = statisticsController;
            this.recentlyDeletedTransactionService = recentlyDeletedTransactionService;
            this.transactionController = transactionController;
            this.feedMapper = feedMapper;
            this.feedService = feedService;
            this.categoryController = categoryController;
            lastDeletedTransaction = null;
            currentSwipePosition = -1;
        }

        /// <summary>
        /// Resets all paging state and then loads the first batch. A null categoryUids means the
        /// main feed; a non-null value means a filtered view.
        /// </summary>
        public void Setup(Context context, IEnumerable<string> categoryUids = null)
        {
            internalCards = new List<ICard>();
            headers = new List<DateTime>();
            _earliestTransactionDate = feedService.GetEarliestDate(statisticsController.GetFeedFilter());
            _lastLoadedPeriod = null;
            this.categoryUids = categoryUids;
            feedMapper.Setup(context, IsForFeed());
            Initialize();
        }

        public int Count()
        {
            return internalCards.Count;
        }

        public bool NeedShowGuide()
        {
            // The guide is needed only in a filtered view that holds no transaction card.
            return internalCards.FindIndex(card => card is TransactionCardModel) == -1 && !IsForFeed();
        }

        private bool IsForFeed()
        {
            return categoryUids == null;
        }

        public long GetItemId(int position)
        {
            // The id is the position itself, so a card's id changes when cards before it are
            // inserted or removed.
            return position;
        }

        public ICard GetItem(int position)
        {
            return internalCards[position];
        }

        public bool IsValidPosition(int position)
        {
            return position >= 0 && position < internalCards.Count;
        }

        public void OnItemDismissToRight(int position)
        {
            lastDeletedTransaction = internalCards[position];
            currentSwipePosition = position;
            internalCards.RemoveAt(position);
        }
        /// <summary>
        /// Puts the saved card back at the index it was taken from. This works only while the list
        /// still has the same cards before that index.
        /// </summary>
        public int RestoreFromItemDismissToRight()
        {
            internalCards.Insert(currentSwipePosition, lastDeletedTransaction);
            return currentSwipePosition;
        }

        public int GetTodayItemIndex()
        {
            // Cards run newest first, so this finds the first card not later than today. It
            // returns -1 if every card is in the future or the list is empty.
            return internalCards.FindIndex(c => c.Date.Date <= DateTime.Now.Date);
        }

        public List<TransactionRange> OnItemDismiss(int position, bool deleteRepeating = false)
        {
            lastDeletedTransaction = internalCards[position];
            // The card at the position must be a TransactionCardModel; any other card makes this
            // line throw.
            var transactionUid = (internalCards[position] as TransactionCardModel).TransactionUid;
            recentlyDeletedTransactionService.Add(transactionUid);
            if (deleteRepeating)
            {
                var transaction = transactionController.Get(transactionUid);
                repeatingTransactionService.Stop(transaction.RepeatingParentId);
            }
            transactionController.Delete(transactionUid);
            // The dismissed index is passed on, so the resulting ranges can point RemoveItem or
            // DeleteSection at it.
            return UpdateCardsOnDate(lastDeletedTransaction.Date, position);
        }

        public List<TransactionRange> UpdateFeedSnippetCards()
        {
            ICard card = internalCards.Find(card => card.GetType() == typeof(FeedSnippetsCardModel));
            if (card != null)
            {
                DateTime dateTime = card.Date;
                var range = RemoveCardsOnDate(dateTime);
                // The fetch interval runs from the card's day to the following day, with both ends
                // flagged inclusive.
                var interval = DateInterval.Create(dateTime.Date, true, dateTime.AddDays(1).Date, true);
                var cardModels = feedMapper.ProcessCards(feedService.GetCards(statisticsController.GetFeedFilter(), interval, IsForFeed()), headers);
                // The snippet day is rebuilt at its old index with position 0. A rebuild that ends
                // up without transactions therefore yields RemoveItem rather than DeleteSection.
                internalCards.InsertRange(range.StartIndex, cardModels);
               return GetTransactionRangeList(cardModels, range,0);
            }
            return new List<TransactionRange>();
        }

        /// <summary>
        /// Turns a day rebuild into adapter ranges. An empty rebuild returns the removal range
        /// itself. If the rebuild has no more cards than were removed, one removed item is reported
        /// at position, or two for a header left without transactions when position is not 0,
        /// followed by an UpdateSection. Example: 3 cards removed (header plus 2 transactions), 2
        /// rebuilt (header plus 1) gives RemoveItem(position, 1) and then UpdateSection(start, 1).
        /// If more cards were rebuilt than removed, only UpdateSection(start, count) is returned.
        /// </summary>
        private List<TransactionRange> GetTransactionRangeList(List<IModelCard> updatedCardsForDate, TransactionRange removedTransactionRange, int position)
        {
            List<TransactionRange> result = new List<TransactionRange>();
            var isListBigger = updatedCardsForDate.Count > removedTransactionRange.Length;
            if (updatedCardsForDate.Count == 0)
            {
                result.Add(removedTransactionRange);
            }
            else
            {
                int deleteCount = 0;
                if (!isListBigger)
                {
                    if (SectionDoesNotHaveTransaction(updatedCardsForDate) && position != 0)
                    {
                        result.Add(new TransactionRange(position, 2, UpdateTransactionAction.DeleteSection));
                        deleteCount = 2;
                    }
                    else
                    {
                        result.Add(new TransactionRange(position, 1, UpdateTransactionAction.RemoveItem));
                        deleteCount = 1;
                    }
                }
                result.Add(new TransactionRange(removedTransactionRange.StartIndex, updatedCardsForDate.Count - deleteCount, UpdateTransactionAction.UpdateSection));
            }
          return result;
        }

        public List<TransactionRange> UpdateCardsOnDate(DateTime date, int position)
        {
            List<TransactionRange> ranges = new List<TransactionRange>();
            // A filtered view rebuilds today's section too when a different day changes. That
            // section is reported as UpdateSection with the length that was removed.
            if (date.Date != DateTime.Now.Date && categoryUids != null)
            {
                var todayRemove = RemoveCardsOnDate(DateTime.Now);
                var todayInterval = DateInterval.Create(DateTime.Now.Date, true, DateTime.Now.AddDays(1).Date, true);
                var todayCards = feedService.GetCards(statisticsController.GetFeedFilter(), todayInterval, IsForFeed());
                var newTodayCards = feedMapper.ProcessCards(todayCards, headers);
                internalCards.InsertRange(todayRemove.StartIndex, newTodayCards);
                ranges.Add((new TransactionRange(todayRemove.StartIndex, todayRemove.Length, UpdateTransactionAction.UpdateSection)));
            }

            var range = RemoveCardsOnDate(date);
            var interval = DateInterval.Create(date.Date, true, date.AddDays(1).Date, true);
            var cards = feedService.GetCards(statisticsController.GetFeedFilter(), interval, IsForFeed());
            List<IModelCard> updatedCardsForDate = feedMapper.ProcessCards(cards, headers);
            // If both the fresh cards and the remaining list contain a snippet card, the fresh one
            // is dropped, so the list keeps only one.
            var statisticsPosition = updatedCardsForDate.FindIndex(card => card.GetType() == typeof(FeedSnippetsCardModel));
            var internalStatisticsPosition = internalCards.FindIndex(card => card.GetType() == typeof(FeedSnippetsCardModel));
            if (statisticsPosition != -1 && internalStatisticsPosition != -1)
            {
                updatedCardsForDate.RemoveAt(statisticsPosition);
            }
            internalCards.InsertRange(range.StartIndex, updatedCardsForDate);
            ranges.AddRange(GetTransactionRangeList(updatedCardsForDate, range, position));
            return ranges;
            
        }

        private void UpdateStatisticsCard()
        {
            var index = internalCards.FindIndex(card => card is StatisticsCardModel);
            if (index != -1)
            {
                (internalCards[index] as StatisticsCardModel).NeedReloadStatistics = true;
            }
        }

        /// <summary>
        /// Cards are ordered newest first, so the first card dated on or before the given day marks
        /// where that day begins or would be inserted. Count is used when none qualifies. Example:
        /// with days D3, D2, D2, D1 and date D2, the position is 1 and the count is 2. The removal
        /// is returned as a DeleteSection range.
        /// </summary>
        private TransactionRange RemoveCardsOnDate(DateTime date)
        {
            var position = internalCards.FindIndex(c => c.Date.Date <= date.Date);
            position = position == -1 ? internalCards.Count : position;
            RemoveHeaderIfExist(date);
            int count = internalCards.RemoveAll(c => c.Date.Date == date.Date);

            return new TransactionRange(position, count, UpdateTransactionAction.DeleteSection);
        }

        public ICard GetItem(string transactionUid)
        {
            if (string.IsNullOrEmpty(transactionUid))
            { 
                throw new NullReferenceException(" GetItem transactionUids null - something went wrong");
            }
            
            int position = internalCards.FindIndex(card => card is TransactionCardModel transaction &&
                transaction.TransactionUid == transactionUid);

            if (position != -1)
            {
                return internalCards[position];
            }

            // A uid with no transaction card gives null, which FeedAdapter.UpdateTransaction
            // handles by using the current date.
            return null;
        }

        public int GetItemPosition(string transactionUid)
        {
            return internalCards.FindIndex(c => c is TransactionCardModel model && model.TransactionUid == transactionUid);
        }

        /// <summary>
        /// Throws if nothing has been swiped away. The saved card must be a transaction card, and
        /// it is not cleared after the restore.
        /// </summary>
        public List<TransactionRange> RestoreLastDeletedTransaction()
        {
            if (lastDeletedTransaction == null)
            {
                throw new NullReferenceException("Nothing to restore, How does it happen?");
            }
            var transactionUid = (lastDeletedTransaction as TransactionCardModel).TransactionUid;
            recentlyDeletedTransactionService.Restore(transactionUid);
            return UpdateCardsOnDate(lastDeletedTransaction.Date, 0);
        }

        public string GetTransactionUid(int position)
        {
            // Non-transaction cards give an empty string instead of null.
            return (internalCards[position] as TransactionCardModel)?.TransactionUid ??
                string.Empty;
        }

        /// <summary>
        /// Unlike Setup, this keeps the mapper setup and the category filter, and it loads a single
        /// batch instead of looping until the list has more than 24 cards.
        /// </summary>
        public void ReloadData()
        {
            internalCards.Clear();
            headers.Clear();
            _lastLoadedPeriod = null;
            _earliestTransactionDate = feedService.GetEarliestDate(statisticsController.GetFeedFilter());
            LoadMoreCards();
        }

        private bool SectionDoesNotHaveTransaction(List<IModelCard> updatedCardsForDate)
        {
            var onlyHeaderForDate = true;
            foreach (var card in updatedCardsForDate)
            {
                // An empty list also counts as having no transaction.
                onlyHeaderForDate &= card as TransactionCardModel == null;
            }
            return onlyHeaderForDate;
        }

        private IList<ICard> GetCardsForDate(DateTime date)
        {
            return internalCards.FindAll(d => d.Date.Date == date.Date);
        }

        public bool LoadMoreCards()
        {
            IList<ICard> cards = new List<ICard>();
            // Walks back one period at a time and skips periods with no cards, until a non-empty
            // period is found or the next period starts before the earliest transaction date.
            do
            {
                var period = _lastLoadedPeriod = feedService.GetNextPeriod(statisticsController.GetFeedFilter(), _lastLoadedPeriod);

                // Once the period starts before the earliest date, paging is over: the empty
                // result is passed through the mapper and false is returned. This path skips the
                // guide and blank card placement below.
                if (period.Value.StartDateInclude < _earliestTransactionDate)
                {
                    internalCards.AddRange(feedMapper.ProcessCards(cards, headers));
                    return false;
                }

                cards = feedService.GetCards(statisticsController.GetFeedFilter(), period.Value, IsForFeed());
            }
            while (cards.Count == 0);

            internalCards.AddRange(feedMapper.ProcessCards(cards, headers));
            // After each appended batch the guide card and then the blank card are moved to the
            // end, so the blank card always ends up last.
            ReplaceGuideCardToEnd();
            ReplaceBlankCardToEnd();
            return true;
        }

        private void ReplaceGuideCardToEnd()
        {
            var count = internalCards.Count(c => c is TransactionCardModel);
            // A guide card is kept only in a view filtered to exactly one category that holds 1 to
            // 5 transaction cards. Otherwise any existing guide card is removed.
            if (count >= 1 && count <= 5 && categoryUids != null && categoryUids.Count() == 1)
            {
                int guidePosition = internalCards.FindIndex(c => c is GuideBotCardModel);
                // A fresh guide card is always appended, and an existing one is removed first, so
                // it moves to the end instead of staying inside older pages.
                var guideCard = new GuideBotCardModel(DateTime.Now.AddYears(-6), 9);
                if (guidePosition == -1)
                {
                    internalCards.Add(guideCard);
                }
                else
                {
                    internalCards.RemoveAt(guidePosition);
                    internalCards.Add(guideCard);
                }
            }
            else
            {
                int guidePosition = internalCards.FindIndex(c => c is GuideBotCardModel);
                if (guidePosition != -1)
                {
                    internalCards.RemoveAt(guidePosition);
                }
            }
        }

        private void ReplaceBlankCardToEnd()
        {
            int blankPosition = internalCards.FindIndex(c => c is BlankBotCardModel);
            var blankCard = new BlankBotCardModel(DateTime.Now.AddYears(-6), 10);
            if (blankPosition == -1)
            {
                internalCards.Add(blankCard);
            }
            else
            {
                internalCards.RemoveAt(blankPosition);
                internalCards.Add(blankCard);
            }
        }

        public bool IsItemFirstTransactionInSection(int adapterPosition)
        {
            // The test adapterPosition - 1 > 0 requires a position of 2 or more, so position 1
            // gives false even when a header sits at index 0.
            return adapterPosition - 1 > 0
                && internalCards.Count > 0
                && internalCards[adapterPosition - 1] is HeaderCardModel;
        }

        private void Initialize()
        {
            // Loads batches until the list holds more than 24 cards or LoadMoreCards reports no
            // more data. Example: batches of 10 stop after the third batch, at 30 cards.
            do
            {
            }
            while (internalCards.Count <= 24 && LoadMoreCards());
        }

        private void RemoveHeaderIfExist(DateTime date)
        {
            // Removes at most one matching date.
            var index = headers.FindIndex(h => h.Date == date.Date);
            if (index != -1)
            {
                headers.RemoveAt(index);
            }
        }

        public bool IsOpenDebtTransaction(int adapterPosition)
        {
            return internalCards[adapterPosition] is TransactionCardModel transaction
                && transaction.IsOpenedDebt;
        }

        public bool IsClosedDebtTransaction(int adapterPosition)
        {
            return internalCards[adapterPosition] is TransactionCardModel transaction
                && transaction.IsClosedDebt;
        }

        public bool IsBankTransaction(int adapterPosition)
        {
            return internalCards[adapterPosition] is TransactionCardModel transaction
                && transaction.IsBankAccount;
        }

        public bool IsCompleteTransaction(int adapterPosition)
        {
            return internalCards[adapterPosition] is TransactionCardModel transaction && transaction.IsComplete;
        }

        public bool IsRepeatingUnstoppedTransaction(int adapterPosition)
        {
            var transactionCard = internalCards[adapterPosition] as TransactionCardModel;
            if (transactionCard == null)
            {
                return false;
            }
            // The transaction and its repeating parent are looked up for every transaction card,
            // before FromRepeating is checked. The result is true only for a repeating card whose
            // parent exists and is not deleted.
            var transaction = transactionController.Get(transactionCard.TransactionUid);
            var parent = repeatingTransactionService.Get(transaction.RepeatingParentId);
            return transactionCard != null && transactionCard.FromRepeating && parent != null && !parent.Deleted;
        }

        public bool IsRepeatingTransaction(int adapterPosition)
        {
            return internalCards[adapterPosition] is TransactionCardModel transaction && transaction.FromRepeating;
        }
    }
}
