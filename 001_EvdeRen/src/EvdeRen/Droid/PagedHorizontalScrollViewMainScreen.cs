/*
 * Extends the paged scroll view so that a swipe to another page also requests the nearest unloaded
 * page. ScrollLeft and ScrollRight call CustomSmoothScrollTo with fromScroll set and the
 * direction, and CustomSmoothScrollTo scrolls and then runs LoadPage. LoadPage asks
 * LoadPageController for a page index and passes it to the LoadPageNeeded hook. Snapping through
 * ProcessScrollCorrection leaves fromScroll false, so it loads nothing.
 */
using System;
using System.Timers;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using EvdeRen.Logic;

namespace EvdeRen.Droid
{
	public class PagedHorizontalScrollViewMainScreen : PagedHorizontalScrollView
	{
		/// <summary>
		/// Null unless a subclass assigns it; LoadPage then only writes a console line.
		/// </summary>
		protected LoadedPageController LoadPageController;
		protected int LastCurrentPage;
		protected int LastLinesCount = 1;

		public PagedHorizontalScrollViewMainScreen(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public PagedHorizontalScrollViewMainScreen(Context context) : base(context)
		{
		}

		public PagedHorizontalScrollViewMainScreen(Context context, IAttributeSet attrs) : base(context, attrs)
		{
		}

		public PagedHorizontalScrollViewMainScreen(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
		}

		public override void ScrollLeft()
		{
			if(this.ChildCount == 0) return;
			this.Post (() => {
				this.LastScrollX -= this.PageWidth;

				if (this.LastScrollX < 0) {
					this.LastScrollX = 0;
				}

				// fromScroll is true and right is left false, so the page search looks left first.
				CustomSmoothScrollTo(this.LastScrollX,0, true);
			});
		}

		public override void ScrollRight()
		{
			if(this.ChildCount == 0) return;
			this.Post (() => {
				this.LastScrollX += this.PageWidth;

				var maximumLastScrollX = this.GetChildAt (0).Width - this.PageWidth;

				if (this.LastScrollX > maximumLastScrollX)
				{
					this.LastScrollX = maximumLastScrollX;
				}

				CustomSmoothScrollTo(this.LastScrollX,0, true,true);
			});
		}

		/// <summary>
		/// Hook called with the index of a page to load; it does nothing here.
		/// </summary>
		protected virtual void LoadPageNeeded(int pageIndex)
		{
		}

		public override void ProcessScrollCorrection()
		{
			if(this.ChildCount == 0) return;
			this.Post (() => {
				if (this.ScrollX % this.PageWidth < this.PageWidth / 2)
				{
					this.LastScrollX = this.ScrollX - this.ScrollX % this.PageWidth;
				}
				else
				{
					this.LastScrollX = this.ScrollX - this.ScrollX % this.PageWidth + this.PageWidth;
				}
				CustomSmoothScrollTo(this.LastScrollX,0);
			});
		}

		public override void CustomSmoothScrollTo(int scrollX, int scrollY, bool fromScroll = false, bool right = false)
		{
			this.SmoothScrollTo(scrollX, scrollY);
			LoadPage(fromScroll, right);
		}

		/// <summary>
		/// Uses LastScrollX, the target of the move, rather than ScrollX, which is still changing
		/// while the smooth scroll runs. With PageWidth 1080 and LastScrollX 2160 the current page
		/// is 2. An index past the controller's last page is clamped to that page. A result of -1
		/// means every page is loaded, so nothing is requested.
		/// </summary>
		private void LoadPage(bool fromScroll, bool right)
		{
			if(fromScroll)
			{
				int currentPageIndex = (int)Math.Truncate((double) this.LastScrollX / this.PageWidth);
				if (this.LoadPageController != null)
				{
					if (currentPageIndex >= this.LoadPageController.PagesCount)
					{
						currentPageIndex = this.LoadPageController.PagesCount - 1;
					}

					int pageIndex = this.LoadPageController.NextPageNeedLoadIndex(currentPageIndex, right);

					if (pageIndex != -1)
					{
						this.LoadPageNeeded(pageIndex);
					}
				}
				else
				{
					Console.WriteLine ("GREAT EXCEPTION IF ON MAIN SCREEN");
				}
			}
		}
	}
}
