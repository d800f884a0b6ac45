/*
 * Contract for favourite bindings between tags and categories, each with an order and a weight. It
 * supports reads by pair or category, sync reads by timestamp, reordering, and deletion by pair,
 * tag or category.
 */
using System.Collections.Generic;

namespace EvdeRen.Data.Tags
{
    public interface ITagFavoriteRepository
    {
        CategoryTagBinding Get(string tagId, string categoryId);
        bool isFavorite(string tagId, string categoryId);
        IEnumerable<CategoryTagBinding> GetFavoriteBindingsForCategory(string categoryId);
        int GetFavoriteCountForCategory(string categoryId);
        IEnumerable<CategoryTagBinding> GetUpdates(long localSyncTimestamp);
        void SetFavorite(string tagId, string categoryId, int favoriteOrder, int favoriteWeight);
        void UpdateFavoriteOrder(IEnumerable<TagFavoriteOrderHolder> orderHolders);
        void Insert(CategoryTagBinding categoryTagBinding);
        void Update(CategoryTagBinding categoryTagBinding);
        /// <summary>
        /// Takes categoryId first and tagId second, the reverse of Get and isFavorite.
        /// </summary>
        void DeleteForTagAndCategory(string categoryId, string tagId);
        void DeleteForTag(string tagUid);
        void DeleteForCategory(string categoryId);
        void Clear();
    }
}
