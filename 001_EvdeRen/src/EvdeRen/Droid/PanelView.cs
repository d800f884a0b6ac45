/*
 * Forms the base for the home screen panels: an item container fills the panel, and two narrow
 * strips at its left and right edges sit above it. Touches go first to the categories drag overlay
 * while it is active, then to the edge strips, then to the container. Hit tests for dragged coins
 * and categories return an edge strip near either screen side, and hovering over a strip scrolls
 * the container. Update remembers the line count it was last given so callers can omit it.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
	public abstract class PanelView : MarginableView
	{
		#region Fields

		protected ItemsContainer container;

		protected ScrollLeftEdge _scrollLeftEdge;

		protected ScrollRightEdge _scrollRightEdge;

		#endregion

		#region Ctor

		public PanelView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public PanelView (Context context) : base(context) { Initialize(); }

		#endregion

		#region Properties

		private bool isContentVisible = true;

		public bool IsContentVisible
		{
			get
			{
				return isContentVisible;
			}
			set
			{
				isContentVisible = value;
				OnContentVisibleChanged(value);
			}
		}

		public int ItemsCount { get { return container.ItemsCount; } }

		#endregion

		#region Methods

		private void Initialize()
		{
			SetGravity(GravityFlags.Top);

			// Setting Height already calls the subclass's GenerateLayoutParams override, since the
			// virtual call reaches the derived type during construction, before the subclass
			// constructor body has run.
			Height = MultipleScreens.PanelHeight;

			container = new ItemsContainer(Context);
			container.LayoutParameters = new LayoutParams(
				LayoutParams.MatchParent,
				LayoutParams.MatchParent);

			// The container is added first, so the edge strips added after it lie above it in
			// drawing order.
			AddView(container);

			_scrollLeftEdge = new ScrollLeftEdge(this);
			AddView(_scrollLeftEdge);

			_scrollRightEdge = new ScrollRightEdge(this);
			AddView(_scrollRightEdge);
		}

		/// <summary>
		/// An index equal to or beyond ItemsCount gives null: with 5 items, index 5 returns null
		/// and index 4 goes to the container.
		/// </summary>
		public PointF GetCoinLocationOnScreen(int coinIndex)
		{
			if (coinIndex >= this.ItemsCount)
			{
				return null;
			}
			return container.GetCoinLocationOnScreen(coinIndex);
		}

		public virtual void UpdateLockIconVisibility()
		{
			container.UpdateLockIconVisibility();
		}

		public virtual void UpdateCategoriesText()
		{
			container.UpdateCategoriesText();
		}

		protected int linesCountLastUsedForUpdate = 1;

		/// <summary>
		/// A linesCount of -1 reuses the last value: Update(false, 3) followed by Update(true)
		/// passes 3 to the container; the stored value starts at 1.
		/// </summary>
		public virtual void Update(bool rearrangeOnly, int linesCount = -1, bool afterActionExpand = false)
		{
			if (linesCount == -1)
			{
				linesCount = linesCountLastUsedForUpdate;
			}

			linesCountLastUsedForUpdate = linesCount;

			container.Update(rearrangeOnly, linesCount, afterActionExpand);
		}

		#endregion

		#region TouchEvents

		public override bool OnTouchEvent(MotionEvent e)
		{
			// While a category drag is active, every touch is forwarded to the overlay and
			// consumed, so neither the strips nor the container receive it.
			if(MainScreenActivity.Current.CategoriesDragOverlay.IsDragActivated)
			{
				//passing touch to overlay
				MainScreenActivity.Current.CategoriesDragOverlay.OnTouchEvent(e);
				return true;
			}

			// _scrollLeftEdge or _scrollRightEdge is the part of container, no need to
			// delegate OnTouch event to container explicitly in both cases
			if (TouchHelper.OnTouchIfInside(e, _scrollLeftEdge)) { return true; }
			if (TouchHelper.OnTouchIfInside(e, _scrollRightEdge)) { return true; }
			if (container.OnTouchEvent(e)) { return true; }

			return base.OnTouchEvent(e);
		}

		#endregion

		#region Edit mode

		public void EnableEditMode()
		{
			container.EnableEditMode();
		}

		public void DisableEditMode()
		{
			container.DisableEditMode();
		}

		#endregion

		#region Coin events

		/// <summary>
		/// Compares x with the screen width: with ScrollEdgeWidth 40 and ScreenWidth 1080, x below
		/// 40 hits the left strip, x above 1040 the right one, and exactly 40 or 1040 fall through
		/// to the container.
		/// </summary>
		public ICoinEventListener FindCoinEventListenerAt(int x, int y)
		{
			if (x < MultipleScreens.ScrollEdgeWidth)
			{
				return _scrollLeftEdge;
			}
			if (x > MultipleScreens.ScreenWidth - MultipleScreens.ScrollEdgeWidth)
			{
				return _scrollRightEdge;
			}
			return container.FindCoinEventListenerAt(x, y, panel: this);
		}

		/// <summary>
		/// Uses the same edge bounds as FindCoinEventListenerAt.
		/// </summary>
		public ICategoryDragEventListener FindCategoryDragListenerAt(int x, int y)
		{
			if (x < MultipleScreens.ScrollEdgeWidth)
			{
				return _scrollLeftEdge;
			}
			if (x > MultipleScreens.ScreenWidth - MultipleScreens.ScrollEdgeWidth)
			{
				return _scrollRightEdge;
			}
			return container.FindCategoryDragListenerAt(x, y, this);
		}
		#endregion

		/// <summary>
		/// Invisible keeps the container's space in the layout, so hiding content does not change
		/// the panel's size.
		/// </summary>
		protected virtual void OnContentVisibleChanged(bool contentVisible)
		{
			if (contentVisible)
			{
				container.Visibility = ViewStates.Visible;
			}
			else
			{
				container.Visibility = ViewStates.Invisible;
			}
		}

		#region Side scrollers

		/// <summary>
		/// A strip ScrollEdgeWidth wide and full panel height on the left; a coin or category drag
		/// hovering over it scrolls the container left, OnCoinDropping always returns false, and
		/// the members meant for categories throw.
		/// </summary>
		public class ScrollLeftEdge : FrameLayout, ICoinEventListener, ICategoryDragEventListener
		{
			private PanelView _panelView;

			public ScrollLeftEdge(PanelView panelView) : base (panelView.Context)
			{
				_panelView = panelView;

				var layoutParams = new RelativeLayout.LayoutParams (MultipleScreens.ScrollEdgeWidth, LayoutParams.MatchParent);
				layoutParams.AddRule (LayoutRules.AlignParentLeft);
				LayoutParameters = layoutParams;
			}

			#region ICoinEventListener implementation

			public void OnCoinOver (CoinEventArgs e)
			{
				Trace.Print ("ScrollLeft()");
				_panelView.container.ScrollLeft ();
			}

			public void OnCoinOut (CoinEventArgs e)
			{
			}

			public bool OnCoinDropping (CoinEventArgs e)
			{
				return false;
			}

			public void OnCoinDropped (CoinEventArgs e)
			{
			}

			#endregion

			public void OnDragOver(CategoryDragEventArgs e)
			{
				Trace.Print("ScrollLeft()");
				_panelView.container.ScrollLeft();
			}

			public void OnDragOut(CategoryDragEventArgs e)
			{
			}

			public int GetItemIndex()
			{
				throw new System.Exception("GetItemIndex is Valid for categories only");
			}

			public CategoryType GetItemType()
			{
				throw new System.Exception("GetItemType is Valid for categories only");
			}

			public bool IsCategory { get { return false; } }

			/// <summary>
			/// The explicit interface members report the strip's laid-out width and height.
			/// </summary>
			int ICoinEventListener.Width { get { return base.Width; } }

			int ICoinEventListener.Height { get { return base.Height; } }

			public Category Category
			{
				get
				{
					throw new System.Exception("Category is Valid for categories only");
				}
			}
		}

		/// <summary>
		/// Mirrors ScrollLeftEdge on the right side and scrolls the container right.
		/// </summary>
		public class ScrollRightEdge : FrameLayout, ICoinEventListener, ICategoryDragEventListener
		{
			private PanelView _panelView;

			public ScrollRightEdge(PanelView panelView) : base(panelView.Context)
			{
				_panelView = panelView;

				var layoutParams = new RelativeLayout.LayoutParams(MultipleScreens.ScrollEdgeWidth, LayoutParams.MatchParent);
				layoutParams.AddRule(LayoutRules.AlignParentRight);
				LayoutParameters = layoutParams;
			}

			#region ICoinEventListener implementation

			public void OnCoinOver(CoinEventArgs e)
			{
				_panelView.container.ScrollRight();
			}

			public void OnCoinOut(CoinEventArgs e)
			{
			}

			public bool OnCoinDropping(CoinEventArgs e)
			{
				return false;
			}

			public void OnCoinDropped(CoinEventArgs e)
			{
			}

			#endregion

			public void OnDragOver(CategoryDragEventArgs e)
			{
				_panelView.container.ScrollRight();
			}

			public void OnDragOut(CategoryDragEventArgs e)
			{
			}

			public int GetItemIndex()
			{
				throw new System.Exception("GetItemIndex is Valid for categories only");
			}

			public CategoryType GetItemType()
			{
				throw new System.Exception("GetItemType is Valid for categories only");
			}

			public bool IsCategory { get { return false; } }

			int ICoinEventListener.Width { get { return base.Width; } }

			int ICoinEventListener.Height { get { return base.Height; } }

			public Category Category
			{
				get
				{
					throw new System.Exception("Category is Valid for categories only");
				}
			}
		}

		#endregion
	}
}
