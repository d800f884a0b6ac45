/*
 * Manages tags, which exist as one copy per category: each tag row has its own uid and an owner
 * category uid, and copies are matched by name. Create and CreateForCategory spread names across
 * categories. The name-based Delete removes a name from every category and from the transactions
 * that carry it. Tag deletion is soft, updating the row with a Deleted flag and a new timestamp.
 * Reads go through the injected tag repository, and GetForCategory turns a null result into an
 * empty list.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;
using EvdeRen.Data.Tags;
using Services.CommonLogic.Common;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic.Tags;

public class TagService : ITagService
{
    private readonly EvdeRen.Data.Tags.ITagRepository tagRepository;
    private readonly IDateTimeService dateTimeService;
    private readonly ITransactionService transactionService;

    public TagService(
        ITagRepository tagRepository,
        IDateTimeService dateTimeService,
        ITransactionService transactionService)
    {
        this.transactionService = transactionService;
        this.dateTimeService = dateTimeService;
        this.tagRepository = tagRepository;
    }

    /// <summary>
    /// A null or empty uid returns null without querying the repository.
    /// </summary>
    public Tag? Get(string tagUid)
    {
        if (string.IsNullOrEmpty(tagUid))
        {
            return null;
        }
            
        return tagRepository.Get(tagUid);
    }

    public Tag Get(string ownerUid, string tagName)
    {
        // The name match is an exact, case-sensitive string comparison. Returns null when the
        // category has no tag with that name.
        return GetForCategory(ownerUid).FirstOrDefault(tag => tag.Name.Equals(tagName));
    }

    /// <summary>
    /// Unknown uids are skipped and found tags keep the input order. Each found uid is fetched from
    /// the repository twice.
    /// </summary>
    public IList<Tag> Get(IEnumerable<string> tagUids)
    {
        var tags = new List<Tag>();

        foreach (var tagUid in tagUids)
        {
            if (tagRepository.Get(tagUid) != null)
            {
                tags.Add(tagRepository.Get(tagUid));
            }
        }

        return tags;
    }

    public IList<Tag> GetByName(string tagName)
    {
        return tagRepository.GetByName(tagName);
    }

    /// <summary>
    /// Inserts one tag with the given name into every qualifying category and returns the copy
    /// owned by ownerUId, or null when ownerUId is not among them. Only that copy can be marked
    /// favourite, and all copies share one timestamp.
    /// </summary>
    public Tag Create(IEnumerable<Category> allCategories, string name, string ownerUId, bool isFavourite = false)
    {
        //только внешние категории, или вложенные но общие
        var categoriesToAdd = allCategories.Where(cat =>
            cat.CategoryType == CategoryType.External ||
            (cat.CategoryType == CategoryType.InternalShared && string.IsNullOrEmpty(cat.ParentUid)));

        Tag? finalTag = null;
        var timeStamp = dateTimeService.UtcNow.Ticks;

        foreach (var category in categoriesToAdd)
        {
            // The current count places the new tag after the existing ones; e.g. a category with 4
            // tags gives Order 4.
            var orderForCategory = TagsCountForOwner(category.Uid);

            var tag = new Tag
            {
                UId = DbHelper.GenerateUid(),
                Name = name,
                OwnerUId = category.Uid,
                Order = orderForCategory,
                IsFavourite = isFavourite && (category.Uid == ownerUId),
                TimeStamp = timeStamp
            };

            tagRepository.Insert(tag);

            if (category.Uid == ownerUId)
            {
                finalTag = tag;
            }
        }

        return finalTag;
    }

    public void CreateForCategory(Category category)
    {
        var allNames = GetAllNames();
        var namesInCategory = GetNamesFor(category.Uid);
        // Names the category still lacks; e.g. all names {A, B, C} with {B} already present gives
        // A and C.
        var namesToCreate = allNames.Except(namesInCategory);

        var timeStamp = dateTimeService.UtcNow.Ticks;

        foreach (var name in namesToCreate)
        {
            // The count is read from the repository before every insert rather than once for the
            // loop.
            var order = tagRepository.TagsCountForOwner(category.Uid);

            var tag = new Tag
            {
                UId = DbHelper.GenerateUid(),
                Name = name,
                OwnerUId = category.Uid,
                Order = order,
                TimeStamp = timeStamp,
            };

            tagRepository.Insert(tag);
        }
    }

    public bool Exist(string name)
    {
        return tagRepository.Exist(name);
    }

    /// <summary>
    /// Covers every category's copy of the name. Each transaction carrying a matching tag uid is
    /// rewritten without it before that tag is soft-deleted.
    /// </summary>
    public void Delete(string name)
    {
        var tags = GetByName(name);

        var timeStamp = dateTimeService.UtcNow.Ticks;

        foreach (var tag in tags)
        {
            var transactions = transactionService.GetByTagUid(tag.UId);

            foreach (var transaction in transactions)
            {
                var tagUIds = transaction.GetTagUIds();
                tagUIds.Remove(tag.UId);
                transaction.SetTagUids(tagUIds);
                transactionService.Update(transaction);
            }

            Delete(tag);
        }
    }

    /// <summary>
    /// Soft delete: the row is kept and updated with Deleted set and a fresh timestamp.
    /// </summary>
    private void Delete(Tag tag)
    {
        tag.TimeStamp = dateTimeService.UtcNow.Ticks;
        tag.Deleted = true;
        tagRepository.Update(tag);
    }

    public void DeleteForCategory(string ownerUId)
    {
        var tagss = GetForCategory(ownerUId);
        foreach (var tag in tagss)
        {
            Delete(tag);
        }
    }

    /// <summary>
    /// A null result from the repository becomes an empty list, so callers can enumerate without
    /// checks.
    /// </summary>
    public IList<Tag> GetForCategory(string ownerUId)
    {
        var tags = tagRepository.GetByOwnerUid(ownerUId);

        if (tags == null)
        {
            tags = new List<Tag>();
        }

        return tags;
    }

    public void Update(Tag tag)
    {
        tagRepository.Update(tag);
    }

    /// <summary>
    /// Puts the tag first among the category's favourites, sorted by Order, and renumbers them from
    /// 0 with fresh timestamps. For example, favourites A(0) and B(1) plus T give T=0, A=1, B=2.
    /// Every tag, the given one included, is written with Update.
    /// </summary>
    public void InsertAndUpdateOrder(Tag tag)
    {
        var favorites = GetForCategory(tag.OwnerUId).Where(t => t.IsFavourite).OrderBy(t => t.Order).ToList();
        favorites.Insert(0, tag);

        int order = 0;
        foreach (var currentTag in favorites)
        {
            currentTag.Order = order;
            currentTag.TimeStamp = dateTimeService.UtcTicks;
            order++;

            Update(currentTag);
        }
    }

    public IList<Tag> GetFavouritesForCategory(string ownerUId)
    {
        return GetForCategory(ownerUId).Where(tag => tag.IsFavourite).ToList();
    }

    private List<string> GetNamesFor(string categoryUid)
    {
        return tagRepository.GetByOwnerUid(categoryUid).Select(tag => tag.Name).ToList();
    }

    public List<string> GetAllNames()
    {
        var allTags = tagRepository.GetUniqueTags();

        if (!allTags.Any())
        {
            return new List<string>();
        }

        // Tags whose names are null or empty are left out.
        return allTags.Where(t => !string.IsNullOrEmpty(t.Name)).Select(tag => tag.Name).ToList();
    }

    public int TagsCountForOwner(string uid)
    {
        return tagRepository.TagsCountForOwner(uid);
    }
}
