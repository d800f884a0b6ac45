/*
 * Repositories for tags in two schemas, Tag and TagNew, for per-category favourite bindings of
 * TagNew rows, and for links between transactions and tags. Most reads filter out soft-deleted
 * rows, while the GetUpdates methods return everything changed since a sync timestamp, deleted
 * rows included. Favourite bindings are soft-deleted with a fresh timestamp and kept to one row
 * per tag and category. Transaction-tag links are deleted outright.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Repositories.Interfaces;
using EvdeRen.Data.Tags;

namespace EvdeRen.Data.Repositories
{
    public class TagRepository : SqliteRepository<Tag>, ITagRepository
    {
        public TagRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public Tag Get(string tagUid)
        {
            return Find(tagUid);
        }

        public IList<Tag> GetByName(string tagName)
        {
            // Names compare exactly, and several non-deleted tags may share one.
            return Table.Where(t => t.Name == tagName && !t.Deleted).ToList();
        }

        public List<Tag> GetByOwnerUid(string ownerUId)
        {
            // Only the non-deleted tags of that owner, in their Order.
            return Table.Where(t => t.OwnerUId == ownerUId && !t.Deleted).OrderBy(t => t.Order).ToList();
        }

        public IEnumerable<Tag> GetUniqueTags()
        {
            // One tag per distinct name, the first the query returns for it; which one that is
            // depends on row order, as no sort is applied.
            return GetAllExcludeDeleted().GroupBy(t => t.Name).Select(g => g.First()).ToList();
        }

        public IEnumerable<Tag> GetAllExcludeDeleted()
        {
            return Table.Where(t => !t.Deleted).ToList();
        }

        public int TagsCountForOwner(string categoryUid)
        {
            // The parameter is matched against OwnerUId.
            return Table.Where(t => t.OwnerUId == categoryUid && !t.Deleted).Count();
        }

        public bool Exist(string name)
        {
            return Table.Where(t => t.Name == name && !t.Deleted).Count() > 0;
        }
    }

    public class TagRepositoryNew : SqliteRepository<TagNew>, ITagRepositoryNew
    {
        public TagRepositoryNew(IDbManager dbManager) : base(dbManager)
        {
        }

        public TagNew Get(string uid)
        {
            return Find(uid);
        }

        public IList<TagNew> Get(IEnumerable<string> uids)
        {
            // Null or empty uids are dropped and duplicates removed; with nothing left, no query
            // is made. Example: a, "", a, b run WHERE Uid IN (?,?) with a and b. Unknown uids are
            // simply missing from the result, whose order is not tied to the input.
            var list = uids?.Where(u => !string.IsNullOrEmpty(u)).Distinct().ToList() ?? new List<string>();
            return list.Count == 0
                ? new List<TagNew>()
                : Query($"SELECT * FROM [TagNew] WHERE Uid IN ({Placeholders(list)})", list.Cast<object>().ToArray());
        }

        public TagNew GetByName(string name)
        {
            return Table.Where(t => t.Name == name && !t.Deleted).FirstOrDefault();
        }

        public IList<TagNew> GetAllWithoutDeleted()
        {
            return Table.Where(t => !t.Deleted).OrderBy(t => t.Name).ToList();
        }

        public IList<TagNew> GetCategoryFavorites(string categoryId)
        {
            // Joins bindings to tags, skips rows where either side is soft-deleted, and sorts by
            // the binding's FavoriteOrder.
            return Query("SELECT t.* FROM [TagNew] t JOIN [CategoryTagBinding] b ON b.TagId = t.Uid " +
                         "WHERE b.CategoryId = ? AND b.Deleted = 0 AND t.Deleted = 0 ORDER BY b.FavoriteOrder", categoryId);
        }

        public IEnumerable<TagNew> GetUpdates(long localSyncTimestamp)
        {
            // Deleted tags are included.
            return Table.Where(t => t.Timestamp > localSyncTimestamp).ToList();
        }

        public bool Exist(string name)
        {
            // Only non-deleted tags count.
            return GetByName(name) != null;
        }

        public int Count()
        {
            return Table.Where(t => !t.Deleted).Count();
        }

        public void Update(IEnumerable<TagNew> tags)
        {
            // All updates share one transaction, and each goes through the base Update by key.
            dbManager.BeginTransaction();
            foreach (var tag in tags)
            {
                Update(tag);
            }
            dbManager.CommitTransaction();
        }
    }

    public class TagFavoriteRepository : SqliteRepository<CategoryTagBinding>, ITagFavoriteRepository
    {
        public TagFavoriteRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public CategoryTagBinding Get(string tagId, string categoryId)
        {
            // First binding for the pair, deleted or not.
            return Table.Where(b => b.TagId == tagId && b.CategoryId == categoryId).FirstOrDefault();
        }

        public bool isFavorite(string tagId, string categoryId)
        {
            var binding = Get(tagId, categoryId);
            // A missing or soft-deleted binding is not a favourite.
            return binding != null && !binding.Deleted;
        }

        public IEnumerable<CategoryTagBinding> GetFavoriteBindingsForCategory(string categoryId)
        {
            return Table.Where(b => b.CategoryId == categoryId && !b.Deleted).OrderBy(b => b.FavoriteOrder).ToList();
        }

        public int GetFavoriteCountForCategory(string categoryId)
        {
            return Table.Where(b => b.CategoryId == categoryId && !b.Deleted).Count();
        }

        public IEnumerable<CategoryTagBinding> GetUpdates(long localSyncTimestamp)
        {
            return Table.Where(b => b.Timestamp > localSyncTimestamp).ToList();
        }

        public void SetFavorite(string tagId, string categoryId, int favoriteOrder, int favoriteWeight)
        {
            // An existing binding is reused even when soft-deleted, which revives it; otherwise a
            // new one gets a fresh uid.
            var binding = Get(tagId, categoryId) ?? new CategoryTagBinding
            {
                Uid = DbHelper.GenerateUid(),
                TagId = tagId,
                CategoryId = categoryId
            };
            binding.FavoriteOrder = favoriteOrder;
            binding.FavoriteWeight = favoriteWeight;
            binding.Deleted = false;
            binding.Timestamp = DbHelper.CurrentTimestamp;
            // Written directly with InsertOrReplace, so the overridden Update and its cleanup of
            // other rows for the pair do not run here.
            Db.InsertOrReplace(binding);
        }

        public void UpdateFavoriteOrder(IEnumerable<TagFavoriteOrderHolder> orderHolders)
        {
            // All pairs are set in one transaction.
            dbManager.BeginTransaction();
            foreach (var holder in orderHolders)
            {
                SetFavorite(holder.TagId, holder.CategoryId, holder.FavoriteOrder, holder.FavoriteWeight);
            }
            dbManager.CommitTransaction();
        }

        // One binding per (tag, category): a binding coming with another uid replaces the local one.
        public override void Insert(CategoryTagBinding categoryTagBinding)
        {
            Update(categoryTagBinding);
        }

        public override void Update(CategoryTagBinding categoryTagBinding)
        {
            // Example: a local binding u1 for tag t and category c, followed by an incoming u2 for
            // the same pair, leaves only u2.
            Db.Execute("DELETE FROM [CategoryTagBinding] WHERE TagId = ? AND CategoryId = ? AND Uid <> ?",
                categoryTagBinding.TagId, categoryTagBinding.CategoryId, categoryTagBinding.Uid);
            Db.InsertOrReplace(categoryTagBinding);
        }

        public void DeleteForTagAndCategory(string categoryId, string tagId)
        {
            // The method takes the category first while the SQL binds the tag first; the arguments
            // are ordered to match. Only live rows are touched, so rows already deleted keep their
            // old timestamp.
            Db.Execute("UPDATE [CategoryTagBinding] SET Deleted = 1, Timestamp = ? WHERE TagId = ? AND CategoryId = ? AND Deleted = 0",
                DbHelper.CurrentTimestamp, tagId, categoryId);
        }

        public void DeleteForTag(string tagUid)
        {
            // Soft-deletes the tag's bindings in every category.
            Db.Execute("UPDATE [CategoryTagBinding] SET Deleted = 1, Timestamp = ? WHERE TagId = ? AND Deleted = 0",
                DbHelper.CurrentTimestamp, tagUid);
        }

        public void DeleteForCategory(string categoryId)
        {
            Db.Execute("UPDATE [CategoryTagBinding] SET Deleted = 1, Timestamp = ? WHERE CategoryId = ? AND Deleted = 0",
                DbHelper.CurrentTimestamp, categoryId);
        }
    }

    public class TransactionTagLinkRepository : SqliteRepository<TransactionTagLink>, ITransactionTagLinkRepository
    {
        public TransactionTagLinkRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public void DeleteForTag(string tagUid)
        {
            // Links are removed outright, unlike the soft-deleted favourite bindings.
            Db.Execute("DELETE FROM [TransactionTagLink] WHERE TagUid = ?", tagUid);
        }
    }
}
