/*
 * Connects a RecyclerView to an IFeedAdapterDataManager that holds the feed cards, and turns swipe
 * gestures and transaction edits into data-manager calls and RecyclerView change notifications.
 * Views come from a RendererBuilder: OnCreateViewHolder builds a RendererViewHolder, and
 * OnBindViewHolder fills that holder's Renderer with the card at the position. Every data-manager
 * mutation returns a list of TransactionRange values, and ProcessItemUpdate turns each one into
 * the matching Notify call. Work the adapter cannot do itself, such as dialogs, snackbars,
 * scrolling and cash-flow refresh, is raised through the public events, which start with empty
 * handlers so they can be invoked with no subscriber.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Logic;
using Feed.Adapter;
using Feed.Model;
using Feed.Renderer;
using FeedRenderer.Exceptions;
using Logic.Feed;

namespace Feed.Adapter
{
    public class FeedAdapter<T> : RecyclerView.Adapter, IAdapterItemTouchCallback where T:class
    {
        private RendererBuilder<T> rendererBuilder;
        private readonly IFeedAdapterDataManager dataManager;
        private readonly ITransactionController transactionController;
        private readonly INotificationService notificationService;
        /// <summary>
        /// Each event starts with an empty lambda, so invoking it never throws even when nothing
        /// has subscribed.
        /// </summary>
        public event Action<string> ShowRepeatTransactionDialog = b => { };
        public event Action<string> ShowDebtPayOffActivity = b => { };
        public event Action<SnackBarAction> ShowSnackBar = b => { };
        public event Action<int> ScrollToPosition = b => { };
        public event Action UpdateVisibleCashFlow = () => { };

        public delegate void SnackBarAction();

        public FeedAdapter(RendererBuilder<T> rendererBuilder, IFeedAdapterDataManager dataManager)
        {
            this.dataManager = dataManager;
            this.rendererBuilder = rendererBuilder;
            // The two controllers come from the global IoC container, so it must be configured
            // before the adapter is constructed.
            transactionController = IoCContainer.Container.Resolve<ITransactionController>();
            notificationService = IoCContainer.Container.Resolve<INotificationService>();
        }

        public override int ItemCount => dataManager.Count();

        public override long GetItemId(int position)
        {
            return dataManager.GetItemId(position);
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // The builder is shared across calls and holds state; parent, inflater and view type
            // must be set on it before BuildRendererViewHolder reads them.
            rendererBuilder
                .WithParent(parent)
                .WithLayoutInflater(LayoutInflater.From(parent.Context))
                .WithViewType(viewType);

            RendererViewHolder<T> viewHolder = rendererBuilder.BuildRendererViewHolder();
            
            if (viewHolder == null)
            {
                throw new RendererAdapterNullViewHolderException("RendererBuilder have to return a not null viewHolder");
            }

            return viewHolder;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var content = GetItem(position);

            if (!(holder is RendererViewHolder<T> viewHolder))
            {
                throw new RendererAdapterNullRendererBuilderException("holder type is not RendererViewholder");
            }

            Renderer<T> renderer = viewHolder.GetRenderer();

            if (renderer == null)
            {
                throw new RendererAdapterNullRendererBuilderException("RendererBuilder have to return a not null renderer");
            }

            // Order matters here: the content must be set before Render draws it.
            renderer.SetContent(content);

            UpdateRendererExtraValues(content, renderer, position);

            renderer.Render();
        }

        public override int GetItemViewType(int position)
        {
            var content = GetItem(position);
            // The builder maps the card object to a view type, and OnCreateViewHolder later
            // receives that same view type.
            return rendererBuilder.GetItemViewType(content);
        }

        protected void UpdateRendererExtraValues(T content, Renderer<T> renderer, int position)
        {
        }

        public T GetItem(int position)
        {

            // A card that is not a T throws instead of being bound as null.
            if (!(dataManager.GetItem(position) is T item))
            {
                throw new RendererAdapterGetItemTypeMismatchException(
                    "dataManager return non T type (GetItem method)");
            }

            return item;
        }

        public void OnItemSwipeToLeft(int position, bool deleteRepeating = false)
        {
            // The data manager deletes the transaction and rebuilds that day's cards. The snackbar
            // gets UndoDeleteTransaction as its action, so undo goes back through
            // RestoreLastDeletedTransaction.
            var ranges = dataManager.OnItemDismiss(position, deleteRepeating);
            ProcessItemUpdate(ranges);
            ShowSnackBar(UndoDeleteTransaction);
            notificationService.UpdateNotifications();
            UpdateVisibleCashFlow();
        }

        public void OnItemSwipeToRight(int position)
        {
            var isOpenDebt = dataManager.IsOpenDebtTransaction(position);
            var isCompleteTransaction = dataManager.IsCompleteTransaction(position);
            var transactionUid = dataManager.GetTransactionUid(position);
            // The card is taken out of the list and NotifyItemRemoved is raised before the branch.
            // In the complete-transaction branches the card stays out until a later
            // CancelSwipeAction puts it back.
            dataManager.OnItemDismissToRight(position);
            NotifyItemRemoved(position);
            // The transaction is read before any state change, so Complete receives the entity as
            // it was before the swipe.
            var transaction = transactionController.Get(transactionUid);

            if (isCompleteTransaction == true)
            {
                if(isOpenDebt == true)
                {
                    ShowDebtPayOffActivity(transactionUid);
                    return;
                }
                ShowRepeatTransactionDialog(transactionUid);
                return;
            }

            // An incomplete transaction is completed in place. The card is first restored at its
            // old index, and only then does UpdateTransaction rebuild its day so the list reflects
            // the new state.
            CancelSwipeAction();
            transactionController.Complete(transaction);
            var i = UpdateTransaction(transactionUid);
            ScrollToPosition(i);
        }

        public void CancelSwipeAction()
        {
            var position = dataManager.RestoreFromItemDismissToRight();
            NotifyItemInserted(position);
            notificationService.UpdateNotifications();
            UpdateVisibleCashFlow();
        }

        /// <summary>
        /// Returns the start index of the last range from the day the transaction now sits on, and
        /// the caller scrolls there. This never fails on an empty list, because the data manager's
        /// UpdateCardsOnDate always returns at least one range.
        /// </summary>
        public int UpdateTransaction(string transactionUid, IEnumerable<DateTime> datesToUpdate = null)
        {
            if (datesToUpdate != null)
                UpdateCardsOnDates(datesToUpdate);

            UpdateVisibleCashFlow();
            var card = dataManager.GetItem(transactionUid);
            var actualDate = transactionController.Get(transactionUid).Date;
            // When no card exists for the uid, the old date falls back to the current date, and
            // only one day is rebuilt.
            var oldDate = card?.Date ?? actualDate;
            List<TransactionRange> list;
            // If the date changed (day A to day B), day A is rebuilt and notified first, then day
            // B. The returned index is taken from day B's ranges.
            if (oldDate.Date == actualDate.Date)
            {
                list = dataManager.UpdateCardsOnDate(oldDate, 0);
            }
            else
            {
                ProcessItemUpdate(dataManager.UpdateCardsOnDate(oldDate, 0));
                list = dataManager.UpdateCardsOnDate(actualDate, 0);
            }
            ProcessItemUpdate(list);
            return list.Last().StartIndex;
        }

        public int CreateTransaction(string transactionUid)
        {
            var transaction = transactionController.Get(transactionUid);
            var list = dataManager.UpdateCardsOnDate(transaction.Date, 0);
            ProcessItemUpdate(list);
            UpdateVisibleCashFlow();
            return list.Last().StartIndex;
        }

        public void ReloadData()
        {
            dataManager.ReloadData();
            // This full reload replaces all cards, so only a whole-set change notification fits.
            NotifyDataSetChanged();
            notificationService.UpdateNotifications();
        }
        private void UndoDeleteTransaction()
        {
            var ranges = dataManager.RestoreLastDeletedTransaction();
            ProcessItemUpdate(ranges);
            UpdateVisibleCashFlow();
        }

        /// <summary>
        /// Ranges are applied in order. UpdateSection ignores its index and length and refreshes
        /// the whole set; action values not listed here raise no notification.
        /// </summary>
        private void ProcessItemUpdate(List<TransactionRange> ranges)
        {
            foreach (var range in ranges)
            {
                switch (range.Action)
                {
                    case UpdateTransactionAction.DeleteSection:
                        NotifyItemRangeRemoved(range.StartIndex, range.Length);
                        break;
                    case UpdateTransactionAction.UpdateSection:
                        NotifyDataSetChanged();
                        break;
                    case UpdateTransactionAction.RemoveItem:
                        NotifyItemRemoved(range.StartIndex);
                        break;
                }
            }
        }

        /// <summary>
        /// Swipe rules for ItemTouchHelper. Invalid positions, bank transactions and
        /// non-transaction views cannot be swiped. A closed debt, or a repeating transaction that
        /// is already complete, may only be swiped toward Start. Any other transaction card may be
        /// swiped both ways.
        /// </summary>
        public int GetItemViewSwipeDirs(int position)
        {
            if (!dataManager.IsValidPosition(position))
            {
                return 0;
            }

            if (dataManager.IsBankTransaction(position))
            {
                return 0;
            }

            if (GetItemViewType(position) == (int)FeedViewHolderType.Transaction)
            {
                if (!dataManager.IsClosedDebtTransaction(position)
                    && !(dataManager.IsRepeatingTransaction(position) && dataManager.IsCompleteTransaction(position)))
                {
                    return ItemTouchHelper.Start | ItemTouchHelper.End;
                }

                return ItemTouchHelper.Start;
            }

            return 0;
        }

        public void UpdateFeedSnippetCards()
        {
            var ranges = dataManager.UpdateFeedSnippetCards();
            ProcessItemUpdate(ranges);
        }

        public void UpdateCardsOnDate(DateTime date)
        {
            var ranges = dataManager.UpdateCardsOnDate(date, 0);
            ProcessItemUpdate(ranges);
        }

        /// <summary>
        /// Each date is rebuilt and notified in the order given.
        /// </summary>
        public void UpdateCardsOnDates(IEnumerable<DateTime> dates)
        {
            foreach (var date in dates)
            {
                var ranges = dataManager.UpdateCardsOnDate(date, 0);
                ProcessItemUpdate(ranges);
            }
        }

        public bool IsItemLastInTransactionHistory(int adapterPosition)
        {
            // Non-transaction cards return false and are not treated as an error.
            return dataManager.GetItem(adapterPosition) is TransactionCardModel transaction &&
                transaction.IsLastInHistorySection;
        }

        public bool IsItemFirstTransactionInSection(int adapterPosition)
        {
            return dataManager.GetItem(adapterPosition) is TransactionCardModel transaction &&
                transaction.IsFirstInSection;
        }

        public bool IsDebtTransaction(int adapterPosition)
        {
            return dataManager.IsOpenDebtTransaction(adapterPosition);
        }

        public void LoadMoreData()
        {
            dataManager.LoadMoreCards();
        }

        public override void OnAttachedToRecyclerView(RecyclerView p0)
        {
            base.OnAttachedToRecyclerView(p0);
            // Jumps to the first card dated today or earlier when the view attaches. A value of -1
            // means no card qualifies, and then no scroll happens.
            var i = dataManager.GetTodayItemIndex();
            if (i != -1)
            {
                ScrollToPosition(i);
            }
        }

        public bool IsCompleteTransaction(int adapterPosition)
        {
            return dataManager.IsCompleteTransaction(adapterPosition);
        }

        public bool IsRepeatingUnstoppedTransaction(int adapterPosition)
        {
            return dataManager.IsRepeatingUnstoppedTransaction(adapterPosition);
        }

        public bool IsRepeatingTransaction(int adapterPosition)
        {
            return dataManager.IsRepeatingTransaction(adapterPosition);
        }
    }
}
