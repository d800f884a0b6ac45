/*
 * Requests more feed data as the user scrolls down near the end of the list. Each downward scroll
 * reads the child count, the total item count and the first visible position. The loading flag and
 * previousTotal work together as a latch, so only one request is made until the list grows.
 */
using Logic.Feed.Cards;
using Feed.Adapter;
using AndroidX.RecyclerView.Widget;
using RecyclerView = AndroidX.RecyclerView.Widget.RecyclerView;

namespace Feed.Ui
{
    public class FeedOnScrollListener : RecyclerView.OnScrollListener
    {
        private readonly FeedAdapter<ICard> adapter;

        private readonly LinearLayoutManager layoutManager;

        ///Get total item of RecyclerView
        private int previousTotal;

        ///Its use to get last item in RecyclerView
        private int firstVisibleItem, visibleItemCount, totalItemCount;

        private int visibleThreshold = 5;

        private bool loading = true;

        public FeedOnScrollListener(FeedAdapter<ICard> adapter, LinearLayoutManager layoutManager)
        {
            this.layoutManager = layoutManager;
            this.adapter = adapter;
        }

        public override void OnScrolled(RecyclerView recyclerView, int dx, int dy)
        {
            base.OnScrolled(recyclerView, dx, dy);

            if (dy > 0) //check for scroll down
            {
                this.visibleItemCount = recyclerView.ChildCount;
                this.totalItemCount = this.layoutManager.ItemCount;
                this.firstVisibleItem = this.layoutManager.FindFirstVisibleItemPosition();

                if (this.loading)
                {
                    // The latch opens only once the item count rises above the total recorded at
                    // the last load. If a load adds no items, no further load is triggered.
                    if (this.totalItemCount > this.previousTotal)
                    {
                        this.loading = false;
                        this.previousTotal = this.totalItemCount;
                    }
                }

                // Example: with 20 items, 6 children on screen and the first visible item at 10,
                // the check is 14 <= 15, so more data is requested.
                if (!this.loading && (this.totalItemCount - this.visibleItemCount) <= (this.firstVisibleItem + this.visibleThreshold))
                {
                    // End has been reached
                    this.adapter.LoadMoreData();
                    this.adapter.NotifyDataSetChanged();

                    this.loading = true;
                }
            }
        }
    }
}
