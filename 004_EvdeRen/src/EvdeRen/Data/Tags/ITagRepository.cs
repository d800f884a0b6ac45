/*
 * Contract for the Tag store: lookups by uid, name and owner, counts per owner, insert and update.
 * No delete or clear is declared.
 */
using System.Collections.Generic;

namespace EvdeRen.Data.Tags
{
    public interface ITagRepository
    {
        Tag Get(string tagUid);
        IList<Tag> GetByName(string tagName);
        List<Tag> GetByOwnerUid(string ownerUId);
        IEnumerable<Tag> GetUniqueTags();
        IEnumerable<Tag> GetAllExcludeDeleted();
        int TagsCountForOwner(string categoryUid);
        bool Exist(string name);
        void Insert(Tag tag);
        void Update(Tag tag);
    }
}
