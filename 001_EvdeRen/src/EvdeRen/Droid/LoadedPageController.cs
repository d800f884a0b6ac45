/*
 * Tracks which of a fixed number of pages are loaded, with one flag per page. From a current page
 * and a direction, it picks the nearest page still to load.
 */
using System;
using System.Collections.Generic;

namespace EvdeRen.Droid
{
	public class LoadedPageController
	{
		public int PagesCount {get; private set;}
		public int LinesCount {get; private set;}

		public bool AllPagesLoaded {get; set;}

		private bool[] _pages;

		public LoadedPageController(int pagesCount, int linesCount)
		{
			this.PagesCount = pagesCount;
			this.LinesCount = linesCount;
			this._pages = new bool[pagesCount];
		}

		/// <summary>
		/// Scans from currentPage in the given direction for the first unloaded page, then scans
		/// from currentPage the other way; it returns -1 when every page is loaded. With flags
		/// T,T,F,T,T, currentPage 3 and right, pages 3 and 4 are loaded, the end is reached, and
		/// the backward scan returns 2. currentPage is expected to be from 0 to PagesCount-1.
		/// </summary>
		public int NextPageNeedLoadIndex(int currentPage, bool right)
		{
			int index = 0;
			int pagesCount = this.PagesCount;
			if (right)
			{
				for (index = currentPage; index < pagesCount && this._pages[index]; index++)
				{
				}
				if (index == pagesCount)
				{
					index = currentPage;
					for (; index >= 0 && index < pagesCount && this._pages[index]; index--)
					{
					}
					if (index == -1)
					{
						return -1;
					}
					return index;
				}
			}
			else
			{
				for (index = currentPage; index >= 0 && index < pagesCount && this._pages[index]; index--)
				{
				}
				if (index == -1)
				{
					index = currentPage;
					for (; index < pagesCount && this._pages[index]; index++)
					{
					}
					if (index == pagesCount)
					{
						return -1;
					}
					return index;
				}
			}
			return index;
		}

		/// <summary>
		/// Replaces every flag: only listed indexes within range become loaded, and all others are
		/// cleared.
		/// </summary>
		public void InitWithIndexes(List<int> indexes)
		{
			for (int i = 0; i < this.PagesCount; i++)
			{
				this._pages[i] = indexes.Contains(i);
			}
		}

		public void SetPageAsLoaded(int pageIndex)
		{
			this._pages[pageIndex] = true;
		}

		public void Clear()
		{
			for (int i = 0; i < this.PagesCount; i++)
			{
				this._pages[i] = false;
			}
		}
	}
}
