/*
 * Presentation layer over the newer tags. It returns TagPresentationModel views, several of them
 * for a given category id, and passes on create, delete, update and favorite changes. Get returns
 * the raw TagNew for a uid.
 */
using System.Collections.Generic;
using EvdeRen.Data.Tags;
using EvdeRen.Droid.Logic.Tags;

namespace EvdeRen.Logic.Tags
{
    public interface ITagControllerNew
    {
        TagNew Get(string uid);

        TagPresentationModel GetPresentation(string uid, string categoryId);

        /// <summary>
        /// Same as the single-id overload but for many tag ids at once, all within one category.
        /// </summary>
        IEnumerable<TagPresentationModel> GetPresentation(IEnumerable<string> tagIds, string categoryId);

        IEnumerable<TagPresentationModel> GetTagsPresentation(string categoryId);

        IEnumerable<TagPresentationModel> GetTagScrollPresentation(string categoryId);

        TagPresentationModel Create(string name);

        void Delete(string tagId);

        /// <summary>
        /// Updates a whole set of presentation models at once, within one category.
        /// </summary>
        void Update(IEnumerable<TagPresentationModel> tags, string categoryId);

        /// <summary>
        /// Takes many tag ids for one category, while DeleteFavorite removes just one; both put
        /// categoryId first.
        /// </summary>
        void SetFavorite(string categoryId, IEnumerable<string> tagIds);

        bool Exist(string name);

        bool IsDeleted(string tagId);

        void DeleteFavorite(string categoryId, string tagId);
    }
}
