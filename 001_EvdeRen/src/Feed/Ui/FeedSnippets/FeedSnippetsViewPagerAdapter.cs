/*
 * Pages an array of snippet models, building a fresh NewsCardFragment for each position on
 * request.
 */
using AndroidX.Fragment.App;
using Feed.Model;
using System.Linq;

namespace Feed.Ui.FeedSnippets
{
    public class FeedSnippetsViewPagerAdapter : FragmentStatePagerAdapter
    {
        private FeedSnippetModel[] items;

        public FeedSnippetsViewPagerAdapter(FragmentManager fm, FeedSnippetModel[] items) : base(fm)
        {
            this.items = items;
        }

        public override int Count => items.Length;

        public override Fragment GetItem(int position)
        {
            return NewsCardFragment.NewInstance(items[position]);
        }

        /// <summary>
        /// Reporting PositionNone for every fragment makes the pager discard and rebuild all pages
        /// after NotifyDataSetChanged.
        /// </summary>
        public override int GetItemPosition(Java.Lang.Object objectValue)
        {
            return PositionNone;
        }

        public bool UpdateData(FeedSnippetModel[] items)
        {
            // Only the lengths are compared: a new array of the same length, such as 3 items
            // replacing 3 others, is ignored and the method returns false.
            if (items.Count() == this.items.Count())
            {
                return false;
            }
            this.items = items;
            NotifyDataSetChanged();
            return true;
        }
    }
}
