/*
 * Turns a horizontal scroll view into a pager whose pages are one screen width wide. OnTouchEvent
 * lets the base class scroll the content while a finger is down. On release it moves one page
 * left, one page right, or snaps to the nearest page. ScrollLeft, ScrollRight and
 * ProcessScrollCorrection each update LastScrollX and pass it to the overridable
 * CustomSmoothScrollTo. A 500 ms timer, restarted by every touch event, snaps the view if events
 * stop arriving in the middle of a drag.
 */
using System;
using System.Text;
using System.Timers;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Text.Style;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using Exception = System.Exception;

namespace EvdeRen.Droid
{
	public class PagedHorizontalScrollView : HorizontalScrollView
	{
		/// <summary>
		/// Width of one page in pixels, set from the screen width in Initialize.
		/// </summary>
		protected int PageWidth;
		/// <summary>
		/// Raw X where the current drag began; it is compared with the release point to choose a
		/// page change.
		/// </summary>
		protected float DownX;
		protected bool IsMoving;
		/// <summary>
		/// Target scroll position of the last page move; OnSizeChanged resets it to the current
		/// ScrollX.
		/// </summary>
		protected int LastScrollX;
		protected System.Timers.Timer DragInterruptedTimer = new System.Timers.Timer(500);

		/// <summary>
		/// Used when wrapping an existing Java object; it does not run Initialize.
		/// </summary>
		public PagedHorizontalScrollView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public PagedHorizontalScrollView(Context context) : base(context)
		{
			Initialize();
		}

		public PagedHorizontalScrollView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		public PagedHorizontalScrollView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		void Initialize()
		{
			this.PageWidth = MultipleScreens.ScreenWidth;
			// The handler is bound to the thread running Initialize. The timer's Elapsed callback
			// runs on a pool thread, so it posts the snap back through this handler.
			var handler = new Handler();
			// The timer fires once per start; each touch event starts it again.
			this.DragInterruptedTimer.AutoReset = false;
			this.DragInterruptedTimer.Elapsed += (sender, e) => {
				handler.Post(this.ProcessScrollCorrection);
				this.IsMoving = false;
			};
		}

		public override bool OnTouchEvent(MotionEvent e)
		{
            // Up and Cancel are not passed to the base class, so the release is handled only by
            // the page logic below.
            if(e.Action != MotionEventActions.Up && e.Action != MotionEventActions.Cancel)
            {
                try
                {
					base.OnTouchEvent(e);
				}
                catch (Exception ex)
                {
					// Failures in the base handler are reported with the exception type, stack
					// trace and pointer coordinates, then rethrown wrapped with the same text.
					var strBuilder = new StringBuilder("EvdeRen1160Exception\n\n");
					strBuilder.AppendFormat("Inner exception: {0}\n\n", ex.GetType().ToString());
					strBuilder.AppendFormat("Inner stacktrace: {0}\n\n", ex.StackTrace);
					strBuilder.AppendFormat("MotionEvent.Action {0}\n", e.Action);
					strBuilder.AppendFormat("MotionEvent.RawX {0}\n", e.RawX);
					strBuilder.AppendFormat("MotionEvent.RawY {0}\n", e.RawY);
					strBuilder.AppendFormat("MotionEvent.GetX() {0}\n", e.GetX());
					strBuilder.AppendFormat("MotionEvent.GetY() {0}\n", e.GetY());
					strBuilder.AppendFormat("MotionEvent.PointerCount {0}\n", e.PointerCount);
					for (int i = 0; i < e.PointerCount; i++)
					{
						strBuilder.AppendFormat("MotionEvent.GetX({1}) {0}\n", e.GetX(i), i);
						strBuilder.AppendFormat("MotionEvent.GetY({1}) {0}\n", e.GetY(i), i);
					}
					IoCContainer.Container.Resolve<ILogger>().Report(ex, strBuilder.ToString());
					throw new EvdeRen1160Exception(strBuilder.ToString(), ex);
				}
            }
			
            // A Move while not moving also counts as a start, so a drag resumed after the timer
            // cleared IsMoving gets a fresh DownX.
            if (e.Action == MotionEventActions.Down || (e.Action == MotionEventActions.Move  && !this.IsMoving)) {
                this.DownX = e.RawX;
				this.IsMoving = true;
			}

			// Assigning Interval while the timer runs restarts its countdown, so the 500 ms is
			// measured from this event.
			this.DragInterruptedTimer.Interval = this.DragInterruptedTimer.Interval;
			this.DragInterruptedTimer.Start();

            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
				this.DragInterruptedTimer.Stop();
			}

			if (e.Action == MotionEventActions.Up && this.IsMoving) {
                float dX = e.RawX - this.DownX;

                // A finger move of more than 20 pixels to the right shows the previous page, and
                // more than 20 to the left shows the next. Smaller moves fall through to snapping.
                if (dX > 20) {
					ScrollLeft();
					return true;
				}
                else if (dX < -20) {
					ScrollRight();
					return true;
				}
			}

            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
				this.ProcessScrollCorrection();
				this.IsMoving = false;
			}
			
			return true;
		}

		public virtual void ScrollLeft()
		{
			if(this.ChildCount == 0) return;
			// Post runs the move later on the view's UI thread.
			this.Post (() => {
				this.LastScrollX -= this.PageWidth;

				if (this.LastScrollX < 0) {
					this.LastScrollX = 0;
				}

				CustomSmoothScrollTo(this.LastScrollX,0);
			});
		}

		public virtual void ScrollRight()
		{
			if(this.ChildCount == 0) return;
			this.Post (() => {
				this.LastScrollX += this.PageWidth;

				// The last page starts one page width before the right end of the content child,
				// so scrolling stops there.
				var maximumLastScrollX = this.GetChildAt (0).Width - this.PageWidth;

				if (this.LastScrollX > maximumLastScrollX)
				{
					this.LastScrollX = maximumLastScrollX;
				}

				CustomSmoothScrollTo(this.LastScrollX,0);
			});
		}

		public virtual void ProcessScrollCorrection()
		{
			if(this.ChildCount == 0) return;
			this.Post (() => {
				// Snaps to the nearest page boundary. With PageWidth 1080, a ScrollX of 1500
				// leaves 420, which is under half, so it goes to 1080; a ScrollX of 1700 leaves
				// 620 and goes to 2160.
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

		protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
			base.OnSizeChanged(w, h, oldw, oldh);
			this.LastScrollX = this.ScrollX;
		}
			
		/// <summary>
		/// The extra flags are ignored here; subclasses use them to act after a page move.
		/// </summary>
		public virtual void CustomSmoothScrollTo(int scrollX, int scrollY, bool fromScroll = false, bool right = false)
		{
			this.SmoothScrollTo(scrollX, scrollY);
		}
	}
}
