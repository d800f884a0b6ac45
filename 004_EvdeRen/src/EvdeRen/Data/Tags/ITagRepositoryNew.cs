/*
 * Contract for the TagNew store, with single and bulk reads and updates, category favourites, sync
 * reads by timestamp, delete and clear.
 */
using System.Collections.Generic;

namespace EvdeRen.Data.Tags
{
    public interface ITagRepositoryNew
    {
        TagNew Get(string uid);
        IList<TagNew> Get(IEnumerable<string> uids);
        TagNew GetByName(string name);
        IList<TagNew> GetAllWithoutDeleted();
        IList<TagNew> GetCategoryFavorites(string categoryId);
        /// <summary>
        /// Returns tags whose Timestamp is newer than the given local sync time.
        /// </summary>
        IEnumerable<TagNew> GetUpdates(long localSyncTimestamp);
        bool Exist(string name);
        int Count();
        void Insert(TagNew tag);
        void Update(TagNew tag);
        void Update(IEnumerable<TagNew> tags);
        void Delete(TagNew localTag);
        void Clear();
    }
}
