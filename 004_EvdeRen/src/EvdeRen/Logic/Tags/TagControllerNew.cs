/*
 * Turns stored tags into presentation models that carry their favorite state for one category, and
 * passes edits back to the tag service. Each read fetches tags and the category's favorite
 * bindings, then joins them by tag uid. Favorite order lives on the tag-category binding, not on
 * the tag. Create and Delete clear the AllChangesSynchronized flag; renames and favorite changes
 * do not touch it here.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Tags;
using EvdeRen.Droid.Logic.Tags;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic.Tags
{
    public class TagControllerNew : ITagControllerNew
    {
        private readonly ITagServiceNew tagService;
        private readonly DateTimeService dateTimeService;
        private readonly ISettingsService settingsService;
        
        public TagControllerNew(ITagServiceNew tagService,
                                DateTimeService dateTimeService,
                                ISettingsService settingsService)
        {
            this.settingsService = settingsService;
            this.dateTimeService = dateTimeService;
            this.tagService = tagService;
        }
        
        public bool Exist(string name)
        {
            return tagService.Exist(name);
        }

        public TagNew Get(string uid)
        {
            return tagService.Get(uid);
        }

        /// <summary>
        /// Returns null when no tag has this uid; otherwise favorite state comes from the single
        /// binding for this tag and category.
        /// </summary>
        public TagPresentationModel GetPresentation(string uid, string categoryId)
        {
            var tag = tagService.Get(uid);
            if (tag == null)
                return null;

            return ConvertToPM(tag, categoryId);
        }

        /// <summary>
        /// Descending on IsFavorite puts favorites first, then they sort by FavoriteOrder.
        /// Non-favorites all get FavoriteOrder 0, so they fall back to name order. Example:
        /// favorites A (order 1) and B (order 0) with plain tags D and C give B, A, C, D.
        /// </summary>
        public IEnumerable<TagPresentationModel> GetTagsPresentation(string categoryId)
        {
            var tags = tagService.GetAll();
            var favorites = tagService.GetFavoriteBindingsForCategory(categoryId);
            return ConvertToPresentationModel(tags, favorites)
                .OrderByDescending(t => t.IsFavorite)
                .ThenBy(t => t.FavoriteOrder)
                .ThenBy(t => t.Name);
        }

        /// <summary>
        /// No sorting here; the order is whatever tagService.Get returns for the ids.
        /// </summary>
        public IEnumerable<TagPresentationModel> GetPresentation(IEnumerable<string> tagIds, string categoryId)
        {
            var tags = tagService.Get(tagIds);
            var favorites = tagService.GetFavoriteBindingsForCategory(categoryId);
            return ConvertToPresentationModel(tags, favorites);
        }

        /// <summary>
        /// Only tags already marked favorite for this category, in their stored favorite order.
        /// </summary>
        public IEnumerable<TagPresentationModel> GetTagScrollPresentation(string categoryId)
        {
            var tags = tagService.GetFavoritesForCategory(categoryId);
            var favorites = tagService.GetFavoriteBindingsForCategory(categoryId);
            return ConvertToPresentationModel(tags, favorites).OrderBy(t => t.FavoriteOrder);
        }

        /// <summary>
        /// A null or empty name throws before anything is stored. The result is built without a
        /// category, so it has IsFavorite false and FavoriteOrder -1.
        /// </summary>
        public TagPresentationModel Create(string name)
        {
            if (string.IsNullOrEmpty(name))
                throw new System.ArgumentException();
            
            TagChanged();
            return ConvertToPM(tagService.Create(name));
        }

        public void Delete(string tagId)
        {
            tagService.Delete(tagId);
            TagChanged();
        }

        /// <summary>
        /// Tags that are already favorite are skipped, so a tag never gets a second binding for the
        /// category. The favorite count is read again for each new tag, and the count at that
        /// moment becomes the new binding's order, which places it after the existing favorites.
        /// </summary>
        public void SetFavorite(string categoryId, IEnumerable<string> tagIds)
        {
            foreach (var id in tagIds)
            {
                if (!tagService.IsFavoriteForCategory(id, categoryId))
                {
                    var favoritesCount = tagService.GetFavoritesCountForCategory(categoryId);
                    tagService.SetFavorite(id, categoryId, favoritesCount);
                }
            }
        }

        public void DeleteFavorite(string categoryId, string tagId)
        {
            tagService.DeleteFavorite(categoryId, tagId);
        }

        /// <summary>
        /// Only tags found in storage are renamed and timestamped. The favorite order, however, is
        /// rebuilt from every passed model marked IsFavorite, whether or not its tag was found.
        /// </summary>
        public void Update(IEnumerable<TagPresentationModel> tags, string categoryId)
        {
            var localTags = tagService.Get(tags.Select(t => t.Id));
            foreach (var localTag in localTags)
            {
                var tagPresentation = tags.FirstOrDefault(t => t.Id == localTag.Uid);
                if (tagPresentation != null)
                {
                    localTag.Name = tagPresentation.Name;
                    localTag.Timestamp = DbHelper.CurrentTimestamp;
                }
            }
            tagService.Update(localTags);
            
            var favoritesWithOrder = ConvertToOrderHolder(tags, categoryId);
            tagService.UpdateFavoriteOrder(favoritesWithOrder);
        }

        /// <summary>
        /// Models that are not favorite produce no holder; every holder gets FavoriteWeight -1.
        /// </summary>
        private IEnumerable<TagFavoriteOrderHolder> ConvertToOrderHolder(IEnumerable<TagPresentationModel> tags, string categoryId)
        {
            var result = new List<TagFavoriteOrderHolder>();
            foreach (var tag in tags)
            {
                if (tag.IsFavorite)
                {
                    var order = new TagFavoriteOrderHolder
                    {
                        TagId = tag.Id,
                        CategoryId = categoryId,
                        FavoriteOrder = tag.FavoriteOrder,
                        FavoriteWeight = -1
                    };
                    result.Add(order);
                }
            }
            return result;
        }

        /// <summary>
        /// When categoryId is empty, as by default, the binding lookup is skipped, so the model has
        /// IsFavorite false and FavoriteOrder -1.
        /// </summary>
        private TagPresentationModel ConvertToPM(TagNew tag, string categoryId = "")
        {
            var favoriteBinding = string.IsNullOrEmpty(categoryId) ? null : tagService.GetFavoriteBinding(tag.Uid, categoryId);
            return new TagPresentationModel
            {
                Id = tag.Uid,
                Name = tag.Name,
                IsFavorite = favoriteBinding != null,
                FavoriteOrder = favoriteBinding != null ? favoriteBinding.FavoriteOrder : -1
            };
        }
        
        /// <summary>
        /// Each tag scans the binding list for a matching TagId, and the first match wins. A tag
        /// without a binding gets FavoriteOrder 0 here, not the -1 that ConvertToPM gives.
        /// </summary>
        private IList<TagPresentationModel> ConvertToPresentationModel(IEnumerable<TagNew> allTags, 
                                                                       IEnumerable<CategoryTagBinding> favoriteTagBindings)
        {
            var models = new List<TagPresentationModel>();
            foreach (var tag in allTags)
            {
                var favoriteTagBinding = favoriteTagBindings.FirstOrDefault(t => t.TagId == tag.Uid);
                
                var item = new TagPresentationModel
                {
                    Id = tag.Uid,
                    IsFavorite = favoriteTagBinding != null,
                    Name = tag.Name,
                    FavoriteOrder = favoriteTagBinding != null ? favoriteTagBinding.FavoriteOrder : 0
                };
                models.Add(item);
            }
            return models;
        }

        /// <summary>
        /// Tells the settings that local data now differs from the synchronized state.
        /// </summary>
        private void TagChanged()
        {
            settingsService.AllChangesSynchronized = false;
        }

        public bool IsDeleted(string tagId)
        {
            return tagService.IsDeleted(tagId);
        }
    }
}
