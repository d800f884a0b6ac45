/*
 * Feed card model grouping a list of snippet models under one date and order, with two flags that
 * can be changed after construction.
 */
using System;
using System.Collections.Generic;

namespace Feed.Model
{
    public class FeedSnippetsCardModel : IModelCard
    {
        public DateTime Date { get; private set; }
        /// <summary>
        /// Holds the caller's list instance itself, so later changes to that list show through this
        /// property.
        /// </summary>
        public List<FeedSnippetModel> Snippets { get; private set; }
        public int Order { get; private set; }

        public bool NeedPaddingAbove { get; set; }
        public bool NeedReloadData { get; set; }

        public FeedSnippetsCardModel(DateTime date, List<FeedSnippetModel> snippets, int order)
        {
            Snippets = snippets;
            Date = date;
            Order = order;
        }
    }
}
