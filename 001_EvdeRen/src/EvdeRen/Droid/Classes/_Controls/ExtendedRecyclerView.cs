/*
 * RecyclerView that snaps horizontally in steps of one screen width. OnTouchEvent forwards all but
 * release events to the base class, recording and logging any exception it throws. It notes where
 * a drag starts, and on release either pages by one screen when the finger moved more than 20 px
 * or snaps to the nearest page. A one-shot 500 ms timer, restarted by every touch event, triggers
 * the snap when events stop without an Up or Cancel. LastScrollX holds the target offset. Movement
 * goes through CustomSmoothScrollTo, which does nothing in this class, so nothing scrolls unless a
 * subclass overrides it.
 */
using System;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Data.Common;
using EvdeRen.Logic;
using System.Text;
using System.Timers;

namespace EvdeRen.Droid.Classes._Controls
{
    public class ExtendedRecyclerView : RecyclerView
    {

        #region Fields

        /// <summary>
        /// Page size in pixels, taken from the screen width in Init; it stays 0 for instances built
        /// through the JNI-handle constructor.
        /// </summary>
        protected int PageWidth;
        /// <summary>
        /// Raw screen X where the current drag started; release compares against it.
        /// </summary>
        protected float DownX;
        protected bool IsMoving;
        /// <summary>
        /// Target horizontal offset of the last requested scroll, always a page step or a clamp
        /// bound.
        /// </summary>
        protected int LastScrollX;
        /// <summary>
        /// Fires once, 500 ms after the last touch event, to snap a drag whose Up never arrived.
        /// </summary>
        protected Timer DragInterruptedTimer = new Timer(500);

        #endregion
        #region Constructors, Initializers

        /// <summary>
        /// This constructor skips Init, so PageWidth stays 0 and the timer gets no Elapsed handler.
        /// </summary>
        public ExtendedRecyclerView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {

        }

        public ExtendedRecyclerView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Init();
        }

        public ExtendedRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Init();
        }

        public ExtendedRecyclerView(Context context) : base(context)
        {
            Init();
        }

        private void Init()
        {
            PageWidth = MultipleScreens.ScreenWidth;
            // Created on the constructing thread, normally the UI thread, so timer callbacks from
            // the thread pool can post work back to it.
            var updateUiHandler = new Handler();
            // Without this the timer would keep firing every 500 ms after one Start.
            this.DragInterruptedTimer.AutoReset = false;
            this.DragInterruptedTimer.Elapsed +=
                (sender, e) =>
                {
                    updateUiHandler.Post(() => this.ProcessScrollCorrection());
                    // IsMoving is cleared on the timer's thread while the snap itself waits on the
                    // UI queue.
                    this.IsMoving = false;
                };
        }

        #endregion

        public override bool OnTouchEvent(MotionEvent e)
        {
            // Up and Cancel never reach the base class, so its own release and fling handling does
            // not run; release is handled below instead.
            if (e.Action != MotionEventActions.Up && e.Action != MotionEventActions.Cancel)
            {
                try
                {
                    base.OnTouchEvent(e);
                }
                catch (Exception ex)
                {
                    var exceptionLogMessage = new StringBuilder();
                    exceptionLogMessage.AppendLine("EvdeRen1160Exception\n");
                    exceptionLogMessage.AppendFormat("Inner exception: {0}\n\n", ex.GetType());
                    exceptionLogMessage.AppendFormat("Inner stacktrace: {0}\n\n", ex.StackTrace);
                    exceptionLogMessage.AppendFormat("MotionEvent.Action {0}\n", e.Action);
                    exceptionLogMessage.AppendFormat("MotionEvent.RawX {0}\n", e.RawX);
                    exceptionLogMessage.AppendFormat("MotionEvent.RawY {0}\n", e.RawY);
                    exceptionLogMessage.AppendFormat("MotionEvent.GetX() {0}\n", e.GetX());
                    exceptionLogMessage.AppendFormat("MotionEvent.GetY() {0}\n", e.GetY());
                    exceptionLogMessage.AppendFormat("MotionEvent.PointerCount {0}\n", e.PointerCount);
                    for (int i = 0; i < e.PointerCount; i++)
                    {
                        exceptionLogMessage.AppendFormat("MotionEvent.GetX({1}) {0}\n", e.GetX(i), i);
                        exceptionLogMessage.AppendFormat("MotionEvent.GetY({1}) {0}\n", e.GetY(i), i);
                    }
                    // The logger is resolved only on failure; the exception is then swallowed and
                    // touch processing continues.
                    var logger = IoCContainer.Container.Resolve<ILogger>();
                    logger.Report(ex, exceptionLogMessage.ToString());
                }
            }

            // A Move with no drag in progress, for example after the timer cleared IsMoving,
            // starts a new drag at the current finger position.
            if (e.Action == MotionEventActions.Down || (e.Action == MotionEventActions.Move && !this.IsMoving))
            {
                this.DownX = e.RawX;
                this.IsMoving = true;
            }
            // Reassigning Interval restarts the countdown when the timer is already running, so
            // each event pushes the 500 ms deadline forward.
            this.DragInterruptedTimer.Interval = this.DragInterruptedTimer.Interval;
            this.DragInterruptedTimer.Start();
            // Release is handled right away below, so the timer just started must not snap again
            // afterwards.
            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
                this.DragInterruptedTimer.Stop();
            }

            if (e.Action == MotionEventActions.Up && this.IsMoving)
            {
                // Example: down at 300 and up at 350 gives 50, which pages left; up at 290 gives
                // -10, which falls through to the snap.
                var rawShift = e.RawX - this.DownX;
                if (rawShift > 20)
                {
                    this.ScrollLeft();
                    // Returning here skips the snap and leaves IsMoving true; the next Down resets
                    // DownX anyway.
                    return true;
                }
                if (rawShift < -20)
                {
                    this.ScrollRight();
                    return true;
                }
            }

            if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
            {
                this.ProcessScrollCorrection();
                this.IsMoving = false;
            }
            // Every event is reported as consumed, including those not passed to the base class.
            return true;
        }

        /// <summary>
        /// Posted so it runs on the UI thread after the current event. Example with PageWidth 1080:
        /// a target of 1080 becomes 0, and 0 stays 0 because of the clamp.
        /// </summary>
        public virtual void ScrollLeft()
        {
            if (this.ChildCount == 0)
            {
                return;
            }
            this.Post(() =>
            {
                this.LastScrollX -= PageWidth;
                if (this.LastScrollX < 0)
                {
                    this.LastScrollX = 0;
                }
                this.CustomSmoothScrollTo(this.LastScrollX, 0);
            });
        }

        /// <summary>
        /// The bound is the first child's width minus one page. Example: child width 3240 and page
        /// 1080 give a maximum of 2160, so a target of 2160 does not grow further.
        /// </summary>
        public virtual void ScrollRight()
        {
            if (this.ChildCount == 0)
            {
                return;
            }
            this.Post(() =>
            {
                this.LastScrollX += PageWidth;
                var max = this.GetChildAt(0).Width - PageWidth;
                if (this.LastScrollX > max)
                {
                    this.LastScrollX = max;
                }
                this.CustomSmoothScrollTo(this.LastScrollX, 0);
            });
        }

        /// <summary>
        /// Rounds the current offset to the nearest page. Example with PageWidth 1080: ScrollX 1500
        /// has remainder 420, below 540, so it snaps to 1080. ScrollX 1700 has remainder 620, so it
        /// snaps to 2160.
        /// </summary>
        public virtual void ProcessScrollCorrection()
        {
            if (this.ChildCount == 0)
            {
                return;
            }
            this.Post(() =>
            {
                if (this.ScrollX % PageWidth < PageWidth / 2)
                {
                    this.LastScrollX = this.ScrollX - this.ScrollX % PageWidth;
                }
                else
                {
                    this.LastScrollX = this.ScrollX - this.ScrollX % PageWidth + PageWidth;
                }

                this.CustomSmoothScrollTo(this.LastScrollX, 0);
            });
        }

        /// <summary>
        /// Re-syncs the target with the actual offset so later page steps start from where the view
        /// is after a resize.
        /// </summary>
        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            base.OnSizeChanged(w, h, oldw, oldh);

            this.LastScrollX = ScrollX;
        }

        /// <summary>
        /// Empty here; overrides perform the actual scroll to the given offset.
        /// </summary>
        public virtual void CustomSmoothScrollTo(int scrollX, int scrollY, bool fromScroll = false, bool right = false)
        {
        }
    }
}
