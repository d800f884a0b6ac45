/*
 * Horizontally paged scroll container that arranges items as pages made of lines. Initialize gives
 * the page map and the line map each a factory delegate. The page factory builds a vertical layout
 * one screen wide, and the line factory builds a full-width layout one item tall. A single
 * PagesHolder is added as the scroll view's child. ClearLayout detaches every layout but keeps the
 * map entries for reuse.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace EvdeRen.Droid
{
	public class BaseItemsContainer : PagedHorizontalScrollViewMainScreen
	{
		protected LinearLayout PagesHolder;

		protected AutoDictionary<int, LinearLayout>Lines;

		protected AutoDictionary<int, LinearLayout>Pages;

		protected const int ItemsPerLine = 4;

        /// <summary>
        /// This constructor skips Initialize, so the layouts and maps stay unset when the view is
        /// built through it.
        /// </summary>
        public BaseItemsContainer(System.IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{ }

		public BaseItemsContainer(Context context)
			: base(context)
		{
			Initialize();
		}

		public BaseItemsContainer(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		public BaseItemsContainer(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		private void Initialize()
		{
			Pages = new AutoDictionary<int, LinearLayout>(delegate
			{
				LinearLayout linearLayout = new LinearLayout(base.Context);
                linearLayout.Orientation = Orientation.Vertical;
				// A height of -2 is wrap-content, so a page is exactly one screen wide and as tall
				// as its lines.
				LinearLayout.LayoutParams layoutParameters = new LinearLayout.LayoutParams(MultipleScreens.ScreenWidth, -2);
				linearLayout.LayoutParameters = layoutParameters;
				return linearLayout;
			}, null);
			Lines = new AutoDictionary<int, LinearLayout>(delegate
			{
				return new LinearLayout(base.Context)
				{
					LayoutParameters = new LinearLayout.LayoutParams(-1, MultipleScreens.ItemHeight)
				};
			}, null);
			PagesHolder = new LinearLayout(base.Context);
			// Width wraps its content, so the holder grows sideways as pages are added and the
			// scroll view can page across them.
			PagesHolder.LayoutParameters = new ViewGroup.LayoutParams(-2, -1);
			AddView(PagesHolder);
			HorizontalScrollBarEnabled = false;
			HorizontalFadingEdgeEnabled = false;
			SetFadingEdgeLength(0);
			DrawingCacheBackgroundColor = base.Context.Resources.GetColor(Resource.Color.cursor);
		}

		/// <summary>
		/// Children are removed from every cached line and page as well as from the holder. Android
		/// refuses to add a view that still has a parent, so a rebuild could not re-attach these
		/// layouts otherwise.
		/// </summary>
		protected void ClearLayout()
		{
			PagesHolder.RemoveAllViews();
			foreach (System.Collections.Generic.KeyValuePair<int, LinearLayout>keyValuePair in Lines)
			{
				keyValuePair.Value.RemoveAllViews();
			}
			foreach (System.Collections.Generic.KeyValuePair<int, LinearLayout>keyValuePair2 in Pages)
			{
				keyValuePair2.Value.RemoveAllViews();
			}
		}
	}
}
