/*
 * Newer tag store: tags are created from a name alone. Favorites are per-category
 * CategoryTagBinding records carrying an order. Favorites are set, read, counted, reordered in
 * bulk and deleted singly or per category.
 */
using System.Collections.Generic;
using EvdeRen.Data.Tags;

namespace EvdeRen.Logic.Tags
{
    public interface ITagServiceNew
    {
        TagNew Get(string tagUid);

        IList<TagNew> Get(IEnumerable<string> tagUids);

        IEnumerable<string> GetAllNames();

        IList<TagNew> GetAll();

        TagNew Create(string name);

        bool Exist(string name);

        void Delete(string tagId);

        void Update(IEnumerable<TagNew> tags);

        /// <summary>
        /// Takes tagId first, like GetFavoriteBinding and SetFavorite.
        /// </summary>
        bool IsFavoriteForCategory(string tagId, string categoryId);

        CategoryTagBinding GetFavoriteBinding(string tagId, string categoryId);

        IList<TagNew> GetFavoritesForCategory(string categoryId);

        int GetFavoritesCountForCategory(string categoryId);

        /// <summary>
        /// favoriteOrder is an int placing the tag among the category's favorites.
        /// </summary>
        void SetFavorite(string tagId, string categoryId, int favoriteOrder);

        /// <summary>
        /// Argument order is reversed here: categoryId comes first, unlike SetFavorite and
        /// IsFavoriteForCategory, so swapped strings would still compile.
        /// </summary>
        void DeleteFavorite(string categoryId, string tagId);

        void DeleteFavoriteForCategory(string categoryId);

        /// <summary>
        /// Applies many order changes in one call through TagFavoriteOrderHolder items.
        /// </summary>
        void UpdateFavoriteOrder(IEnumerable<TagFavoriteOrderHolder> orderHolders);

        IEnumerable<CategoryTagBinding> GetFavoriteBindingsForCategory(string categoryId);

        bool IsDeleted(string tagId);
    }
}
