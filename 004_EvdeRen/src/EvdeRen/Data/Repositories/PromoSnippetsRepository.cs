/*
 * Feed snippet storage with a type-filtered listing and a visibility switch for all snippets.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data.Feed;

namespace EvdeRen.Data.Repositories
{
    public class PromoSnippetsRepository : SqliteRepository<FeedSnippet>, IPromoSnippetsRepository
    {
        public PromoSnippetsRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public FeedSnippet Get(string snippetUId) => Find(snippetUId);

        // Visible snippets of the given types, most important (lowest priority number) first.
        public IEnumerable<FeedSnippet> GetSnippets(FeedSnippetType[] types)
        {
            // Hidden and deleted rows are dropped in the query; the type filter runs in memory,
            // and a null or empty array keeps every type.
            return Table.Where(s => !s.Hidden && !s.IsDeleted).ToList()
                .Where(s => types == null || types.Length == 0 || types.Contains(s.Type))
                .OrderBy(s => s.Priority)
                .ToList();
        }

        public void UpdateVisibility(bool hide)
        {
            // Sets the flag on every row, so hiding leaves GetSnippets with nothing to return.
            Db.Execute("UPDATE [FeedSnippet] SET Hidden = ?", hide);
        }
    }
}
