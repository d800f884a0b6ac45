using System;
using Android.Content;
using Android.Util;
using Android.Views;
using System.Timers;
using Timer = System.Timers.Timer;

namespace EvdeRen.Droid
{
	/// <summary>
	/// Base for a panel that can be dragged vertically between ScrollDownOffset and ScrollUpOffset.
	/// When a drag is released or interrupted, it snaps to whichever end is nearer.
	/// </summary>
	public abstract class DraggablePanelView : PanelView
	{
		#region Properties

		public abstract void UpdateDragRange ();

		public float ScrollOffset { get; protected set; }

		public float ScrollUpOffset { get; protected set; }

		public float ScrollDownOffset { get; protected set; }

		public bool IsHidden { get; protected set; }

		#endregion

		#region Methods

		public event Action<float> Moved = delegate { };

		public event Action DragStarted = delegate { };

		public event Action DraggedUp = delegate { };

		public event Action DraggedDown = delegate { };

		#endregion

		#region Drag logic

		/// <summary>
		/// The timer fires once, 500 ms after the last touch event. It finishes a drag that moved
		/// but never received Up or Cancel.
		/// </summary>
		protected Timer dragInterruptedTimer = new Timer(500);

		#endregion

		public DraggablePanelView (IntPtr dnu, Android.Runtime.JniHandleOwnership jho) : base(dnu, jho)
		{
		}

		public DraggablePanelView (Context context) : base(context)
		{
			IsHidden = false;

			// Created on the constructing (UI) thread, so posts from the timer's pool thread run
			// back on the UI thread.
			var handler = new Android.OS.Handler();
			dragInterruptedTimer.AutoReset = false;
			dragInterruptedTimer.Elapsed += (sender, e) =>
			{
				Trace.Print(" **************** DraggablePanelView :: TimerElapsed");
				// The timer only snaps when the panel actually moved. A touch that never fired
				// Moved leaves the offset untouched.
				if (_moved)
				{
					// there is a hardware race for touch events, so since this
					// elapsed event is FIRED on a background thread, sometimes the UP ACTION
					// gets triggered on the UI thread concurrently. Synchronizing these
					// two access points AKA locking access to the same region on method
					// back and forth, because timer is no longer needed.
					handler.Post(FinishPanelDrag);
				}
			};
		}

		private bool _isMoving;
		private object isMovingSync = new object();
		private bool _moved;
		private float dragStartY;
		private float scrollOffsetBeforeDrag;

		public override bool OnTouchEvent (MotionEvent e)
		{
			Console.WriteLine($" DraggablePanelView :: OnTouchEvent ");

			// Overlay, scroll edges and items get the event first. If they consume it, no drag
			// step happens and the timer is not restarted.
			if (base.OnTouchEvent(e))
			{
				return true;
			}

			// every event resets the timer
			dragInterruptedTimer.Interval = dragInterruptedTimer.Interval;
			dragInterruptedTimer.Start();

			// finger is moving away from the panel; treat as up
			if (e.Action == MotionEventActions.Cancel)
			{
				dragInterruptedTimer.Stop();
				FinishPanelDrag();
				return false;
			}

			if (e.Action == MotionEventActions.Up && _isMoving)
			{
				// stop drag timer in case drag didnt go through, no need for redundancy
				dragInterruptedTimer.Stop();
				FinishPanelDrag();
				return true;
			}
			else
			{
				// Any event while no drag is active starts one, so a Move that arrives first still
				// records the start point.
				if (e.Action == MotionEventActions.Down || !_isMoving)
				{
					_moved = false;
					dragStartY = e.RawY;
					scrollOffsetBeforeDrag = ScrollOffset;

					_isMoving = true;
					// this code is entry for the drag, no signalling for "moved" happens
					// drag can abort here, do warm up etc later
					DragStarted();
					return true;
				}
				else
				{
					if (e.Action == MotionEventActions.Move)
					{
						float deltaY = e.RawY - dragStartY;
						// Finger travel is subtracted, so moving the finger up raises the offset.
						// Example: offset before drag 0, finger 120 px higher gives deltaY -120
						// and delta 120, then the clamp applies.
						float delta = scrollOffsetBeforeDrag - deltaY;
						// The clamp assumes ScrollDownOffset <= ScrollUpOffset.
						if (delta > ScrollUpOffset)
						{
							delta = ScrollUpOffset;
						}
						else if (delta < ScrollDownOffset)
						{
							delta = ScrollDownOffset;
						}
						MoveToOffset(delta);
						return true;
					}
				}
			}
			return false;
		}

		#region Drag Methods

		public virtual void MoveToOffset(float offset, bool fireOnMoved = true)
		{
			ScrollOffset = offset;
			// The scroll position is truncated to whole pixels, while ScrollOffset keeps the
			// fraction.
			ScrollTo(0, (int)ScrollOffset);

			// Only a fired OnMoved sets _moved. Moves with fireOnMoved false are never snapped by
			// the timer.
			if (fireOnMoved)
				OnMoved(offset);
		}

		public virtual void DragUp(bool fireEvents = true)
		{
			MoveToOffset(ScrollUpOffset, fireEvents);
			if (fireEvents)
				OnDraggedUp();
		}

		public virtual void DragDown(bool fireEvents = true)
		{
			MoveToOffset(ScrollDownOffset, fireEvents);
			if (fireEvents)
				OnDraggedDown();
		}

		protected override void OnContentVisibleChanged(bool contentVisible)
		{
			// While hidden, content visibility changes are ignored and the container keeps its
			// current state.
			if (!IsHidden)
				base.OnContentVisibleChanged(contentVisible);
		}

		private void OnMoved(float offset)
		{
			_moved = true;
			if (Moved != null)
				Moved.Invoke(offset);
		}

		private void FinishPanelDrag()
		{
			// Up/Cancel and the timer's posted call can both reach here. The first one to run
			// clears _isMoving, so the second returns without snapping again.
			lock (isMovingSync)
			{
				if (!_isMoving)
				{
					return;
				}
				// Snaps to the nearer end. Example: down 0, up 300 gives midpoint 150, so 151
				// drags up and 150 drags down.
				if (ScrollOffset > (ScrollDownOffset + ScrollUpOffset) / 2f)
				{
					DragUp(fireEvents: true);
				}
				else
				{
					DragDown(fireEvents: true);
				}
				_moved = false;
				_isMoving = false;
			}
		}

		#endregion

		private void OnDraggedUp() { DraggedUp(); }

		private void OnDraggedDown() { DraggedDown(); }
	}
}
