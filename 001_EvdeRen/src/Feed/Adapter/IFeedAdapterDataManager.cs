/*
 * Data-source contract for a feed adapter. It takes Setup with a Context and optional category
 * UIDs, then offers count, item, id and position lookups, dismiss and restore operations, paging
 * through LoadMoreCards, and transaction-type queries by adapter position. Mutating calls return
 * TransactionRange lists or a restored position.
 */
namespace Feed.Adapter
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using Logic.Feed.Cards;

    public interface IFeedAdapterDataManager
    {
        int GetTodayItemIndex();

        /// <summary>
        /// categoryUids defaults to null, so callers may leave it out.
        /// </summary>
        void Setup(Context context, IEnumerable<string> categoryUids = null);

        int Count();

        bool NeedShowGuide();

        void ReloadData();

        long GetItemId(int position);

        ICard GetItem(int position);

        /// <summary>
        /// Overload of GetItem that looks an item up by transaction UID instead of by position.
        /// </summary>
        ICard GetItem(string transactionUid);

        bool IsValidPosition(int position);

        int GetItemPosition(string transactionUid);

        /// <summary>
        /// deleteRepeating defaults to false, so a plain dismiss passes only the position.
        /// </summary>
        List<TransactionRange> OnItemDismiss(int position, bool deleteRepeating = false);

        void OnItemDismissToRight(int position);

        /// <returns>Позиция восстановленного элемента.</returns>
        int RestoreFromItemDismissToRight();

        List<TransactionRange> RestoreLastDeletedTransaction();

        bool LoadMoreCards();

        bool IsOpenDebtTransaction(int adapterPosition);

        bool IsClosedDebtTransaction(int adapterPosition);

        bool IsCompleteTransaction(int adapterPosition);

        bool IsRepeatingUnstoppedTransaction(int adapterPosition);

        bool IsRepeatingTransaction(int adapterPosition);

        bool IsBankTransaction(int adapterPosition);

        /// <summary>Обновляет карточки за указанную дату.</summary>
        /// <param name="date">Дата, за которую обновляем карточки.</param>
        /// <param name="position">Позиция карточки, которую обновили.</param>
        /// <returns>Диапазоны транзакций, измененных при обновлении.</returns>
        List<TransactionRange> UpdateCardsOnDate(DateTime date, int position);

        List<TransactionRange> UpdateFeedSnippetCards();

        string GetTransactionUid(int position);
    }
}
