/*
 * Manages tags and their per-category favorite bindings across the tag, favorite, link and
 * transaction stores. Deleting a tag is a soft delete: the tag id is removed from every
 * transaction that carries it, and those transactions and the tag share one UTC tick timestamp.
 * The tag is marked Deleted rather than removed, and its favorite and transaction link rows are
 * then deleted. Reads through GetAll and GetAllNames skip deleted tags, while Get by id and
 * IsDeleted still return them.
 */
namespace Logic.Tags
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Evderen.Logic.Transactions;
    using Evderen.Logic.Transactions.Interfaces;

    using EvdeRen.Data;
    using EvdeRen.Data.Repositories.Interfaces;
    using EvdeRen.Data.Tags;
    using EvdeRen.Logic.Tags;

    using Services.CommonLogic.Common;

    public class TagServiceNew : ITagServiceNew
    {
        private readonly ITagFavoriteRepository tagFavoriteRepository;
        private readonly ITransactionService transactionService;
        private readonly IDateTimeService dateTimeService;
        private readonly ITagRepositoryNew tagRepository;
        private readonly ITransactionTagLinkRepository transactionTagLinkRepository;

        public TagServiceNew(ITagRepositoryNew tagRepository, 
            IDateTimeService dateTimeService,
            ITransactionService transactionService,
            ITagFavoriteRepository tagFavoriteRepository, 
            ITransactionTagLinkRepository transactionTagLinkRepository)
        {
            this.transactionTagLinkRepository = transactionTagLinkRepository;
            this.tagRepository = tagRepository;
            this.dateTimeService = dateTimeService;
            this.transactionService = transactionService;
            this.tagFavoriteRepository = tagFavoriteRepository;
        }

        public TagNew Create(string name)
        {
            // Null and empty names both throw ArgumentNullException without a parameter name.
            // Whitespace-only names pass, and duplicates are not checked here; Exist is a separate
            // call.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException();
            }


            // Stores the timestamp as UTC ticks, the same unit Delete uses.
            var timestamp = this.dateTimeService.UtcNow.Ticks;

            this.tagRepository.Count();

            var tag = new TagNew(DbHelper.GenerateUid(), name, timestamp);
            this.tagRepository.Insert(tag);
            return tag;
        }

        public void Delete(string tagId)
        {
            var tag = this.tagRepository.Get(tagId);

            var timestamp = this.dateTimeService.UtcNow.Ticks;
            // The list is materialized before the loop so every transaction found is edited and
            // then written back in one Update call.
            var transactions = this.transactionService.GetByTagUid(tag.Uid).ToList();
            foreach (var transaction in transactions)
            {
                transaction.RemoveTagUid(tagId);
                // Every edited transaction gets the same timestamp that the tag receives below.
                transaction.Timestamp = timestamp;
            }

            this.transactionService.Update(transactions);

            // Mark tag as Deleted to be delivered via sync
            tag.Deleted = true;
            tag.Timestamp = timestamp;
            this.tagRepository.Update(tag);

            // Destroy any local links.
            this.tagFavoriteRepository.DeleteForTag(tag.Uid);
            this.transactionTagLinkRepository.DeleteForTag(tag.Uid);
        }
        
        public bool Exist(string name)
        {
            return this.tagRepository.Exist(name);
        }

        public TagNew Get(string tagUid)
        {
            // A null or empty id returns null without calling the repository.
            return string.IsNullOrEmpty(tagUid) ? null : this.tagRepository.Get(tagUid);
        }

        public IList<TagNew> GetAll()
        {
            return this.tagRepository.GetAllWithoutDeleted();
        }

        public IEnumerable<string> GetAllNames()
        {
            var allTags = this.tagRepository.GetAllWithoutDeleted();

            // The Select runs lazily over the list that was already loaded.
            return allTags.Select(t => t.Name);
        }

        public IList<TagNew> GetFavoritesForCategory(string categoryId)
        {
            return this.tagRepository.GetCategoryFavorites(categoryId);
        }

        public bool IsFavoriteForCategory(string tagId, string categoryId)
        {
            return this.tagFavoriteRepository.isFavorite(tagId, categoryId);
        }

        public void SetFavorite(string tagId, string categoryId, int favoriteOrder)
        {
            this.tagFavoriteRepository.SetFavorite(tagId, categoryId, favoriteOrder, 1);
        }

        /// <summary>
        /// The arguments come in the order category then tag, the reverse of SetFavorite and
        /// IsFavoriteForCategory.
        /// </summary>
        public void DeleteFavorite(string categoryId, string tagId)
        {
            this.tagFavoriteRepository.DeleteForTagAndCategory(categoryId, tagId);
        }

        public IList<TagNew> Get(IEnumerable<string> tagUids)
        {
            return this.tagRepository.Get(tagUids);
        }

        public CategoryTagBinding GetFavoriteBinding(string tagId, string categoryId)
        {
            return this.tagFavoriteRepository.Get(tagId, categoryId);
        }

        public void DeleteFavoriteForCategory(string categoryId)
        {
            // Throws for a null or empty category id before any favorite rows are touched.
            if (string.IsNullOrEmpty(categoryId))
            {
                throw new ArgumentNullException();
            }

            this.tagFavoriteRepository.DeleteForCategory(categoryId);
        }

        public void Update(IEnumerable<TagNew> tags)
        {
           this.tagRepository.Update(tags);
        }

        public void UpdateFavoriteOrder(IEnumerable<TagFavoriteOrderHolder> orderHolders)
        {
            this.tagFavoriteRepository.UpdateFavoriteOrder(orderHolders);
        }

        public IEnumerable<CategoryTagBinding> GetFavoriteBindingsForCategory(string categoryId)
        {
            return this.tagFavoriteRepository.GetFavoriteBindingsForCategory(categoryId);
        }

        public int GetFavoritesCountForCategory(string categoryId)
        {
            return this.tagFavoriteRepository.GetFavoriteCountForCategory(categoryId);
        }

        public bool IsDeleted(string tagId)
        {
            // Get by id also returns soft-deleted tags, which is how the Deleted flag can be read
            // here.
            return this.tagRepository.Get(tagId).Deleted;
        }
    }
}
