/*
 * Swipe handling and swipe-background drawing for the transaction feed list; drag-to-move is
 * disabled. A swipe toward the start is reported to the adapter as a left swipe; for a repeating,
 * unstopped transaction a confirmation dialog comes first and its answer is passed along. Any
 * other direction is reported as a right swipe. While an item is swiped, OnChildDraw clips the
 * canvas to the card's outline and paints one of three backgrounds. A right swipe on a debt gets
 * red with a "return" label, any other right swipe gets green with an icon, and a left swipe gets
 * orange with a trash icon. Every per-item question goes to the IAdapterItemTouchCallback by
 * adapter position.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using AndroidX.RecyclerView.Widget;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Data;
using System;
using Android.Graphics;
using Android.OS;
using Data;
using AndroidX.Fragment.App;


namespace Feed.Adapter
{
	public class FeedItemTouchCallback : ItemTouchHelper.SimpleCallback
	{
		IAdapterItemTouchCallback adapter;
		/// <summary>
		/// The three icons are decoded once in the constructor and reused on every draw frame.
		/// </summary>
		Bitmap trashIcon;
		Bitmap repeatIcon;
        Bitmap completeIcon;
        /// <summary>
        /// White, antialiased paint at body text size, used only for the debt "return" label.
        /// </summary>
        Paint returnDebtPaint;
		Context context;



		public FeedItemTouchCallback (Context context, int dragDirs, int swipeDirs, IAdapterItemTouchCallback adapter) : base (dragDirs, swipeDirs)
		{
			this.context = context;
			this.adapter = adapter;
            trashIcon = BitmapFactory.DecodeResource (context.Resources, Resource.Drawable.trashAction);
            repeatIcon = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.converterIcon);
            completeIcon = BitmapFactory.DecodeResource (context.Resources, Resource.Drawable.checkmarkIcon);
            returnDebtPaint = new Paint();
            returnDebtPaint.AntiAlias = true;
            returnDebtPaint.TextSize = context.Resources.GetDimension(Resource.Dimension.bodyTextSize);
            returnDebtPaint.Color = Color.White;
		}

			

        public override bool OnMove (RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
		{
			// Always false, so drag gestures never reorder feed items.
			return false;
		}


        public override void OnSwiped (RecyclerView.ViewHolder viewHolder, int direction)
		{
			// Swiping to left
			if (direction == ItemTouchHelper.Start) {
				// Only repeating, unstopped transactions need a confirmation. The dialog callback
				// passes true only when the positive button is chosen; every other item passes
				// false directly.
				if (this.adapter.IsRepeatingUnstoppedTransaction (viewHolder.AdapterPosition)) {
                    // The context is cast with "as", so a context that is not a FragmentActivity
                    // reaches ShowAlert as null.
                    DialogHelper.ShowAlert(context as FragmentActivity, Text.Current.DeleteRecurrence, Text.Current.DeleteRecurrenceTitle,
                                           Text.Current.AlertOK, Text.Current.No, String.Empty, action =>
                                           {
                                               // AdapterPosition is read when the dialog answer
                                               // arrives, not when the swipe happened.
                                               adapter.OnItemSwipeToLeft (viewHolder.AdapterPosition, action == ActionButtonEnum.Positive);
                                           }, String.Empty, false, false);
				} else {
				    adapter.OnItemSwipeToLeft (viewHolder.AdapterPosition, false);
				}
			} else {
				adapter.OnItemSwipeToRight (viewHolder.AdapterPosition);
			}
		}

		public override long GetAnimationDuration (RecyclerView p0, int p1, float p2, float p3)
		{
			// Fixed 500 ms for every animation, whatever type or distance ItemTouchHelper passes
			// in.
			return 500;
		}

		public override float GetSwipeThreshold (RecyclerView.ViewHolder p0)
		{
			// An item counts as swiped once it has moved half of its width.
			return 0.5f
						;
		}

		public override float GetSwipeEscapeVelocity (float defaultValue)
		{
			// The fling speed needed to dismiss is raised 30 times; for example, a default of 100
			// becomes 3000, so in practice a swipe mostly has to pass the 0.5 threshold.
			return defaultValue * 30;
		}

		public override int GetSwipeDirs (RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
		{
			// The adapter decides per item which directions may swipe; a result of 0 disables
			// swiping for that row.
			return adapter.GetItemViewSwipeDirs (viewHolder.AdapterPosition);
		}



		public override void OnChildDraw (Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY, int actionState, bool isCurrentlyActive)
		{
			// The base call applies the swipe translation to the item view before the background
			// is drawn.
			base.OnChildDraw (c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);

			Resources resources = recyclerView.Context.Resources;
            View itemView = viewHolder.ItemView;
            int adapterPosition = viewHolder.AdapterPosition;

		    // A position of -1 means the holder no longer maps to an adapter item, so the adapter
		    // queries below would have no valid index.
		    if(adapterPosition == -1)
		    {
		        return;
		    }

			float topMargin = GetTopMargin (resources, adapterPosition);
		    float leftMargin = resources.GetDimension(Resource.Dimension.SectionMarginHorizontal);
			float rightMargin = resources.GetDimension(Resource.Dimension.feed_card_swipe_margin_right);
			float bottomMargin = GetBottomMargin (resources, adapterPosition);
			int radius = (int)GetRadius (resources, adapterPosition);

			try {
				// Before API 18, Canvas.ClipPath is not supported under hardware acceleration, so
				// the whole RecyclerView is switched to a software layer.
				if ((int) Android.OS.Build.VERSION.SdkInt < 18) {
					recyclerView.SetLayerType (Android.Views.LayerType.Software, null);
				}
				
				c.ClipPath (GetPath (itemView, adapterPosition, leftMargin, topMargin, rightMargin, bottomMargin, radius));
			} catch (Exception e) {
				Console.WriteLine (string.Format (" ******* RenderItemTouchCallback :: ClipPath unsupported exception = {0}", e));

			}

			//Draw "return debt"
			if (actionState == ItemTouchHelper.ActionStateSwipe)
			{
			    // Positive dX is a right swipe; dX of zero or less falls through to the orange
			    // trash background.
			    if (dX > 0)
			    {
			        if (adapter.IsDebtTransaction(adapterPosition))
			        {
			            c.DrawColor(resources.GetColor(Resource.Color.uiRed));

			            // Ascent is negative, so this gives the glyph height. The baseline is then
			            // top + (height - textHeight)/2 + textHeight; for a 100 px row and 20 px
			            // text, the baseline sits at top + 60, which centers the text.
			            float textHeight = Math.Abs(returnDebtPaint.GetFontMetrics().Descent +
			                                        returnDebtPaint.GetFontMetrics().Ascent);

			            c.DrawText(Text.Current.Return.ToUpper(), itemView.Left + leftMargin,
			                       itemView.Top + (itemView.MeasuredHeight - textHeight)/2 + textHeight, returnDebtPaint);
			        }
			        else
			        {
			            // A true result picks repeatIcon; a false result picks completeIcon.
			            bool isRepeatingAction = adapter.IsCompleteTransaction(adapterPosition);

			            c.DrawColor(resources.GetColor(Resource.Color.uiGreen));

			            Bitmap icon = isRepeatingAction ? repeatIcon : completeIcon;
			            c.DrawBitmap(icon, itemView.Left + leftMargin, itemView.Top + (itemView.MeasuredHeight - icon.Height)/2, null);

			        }
			    }
			    else
			    {
			        c.DrawColor(resources.GetColor(Resource.Color.uiBurntOrange));
			        // The trash icon is right-aligned and inset from the right edge by leftMargin,
			        // not rightMargin.
			        c.DrawBitmap(trashIcon, itemView.Right - trashIcon.Width - leftMargin, itemView.Top + (itemView.MeasuredHeight - trashIcon.Height)/2, null);

			    }
			}
		}

		/// <summary>
		/// Builds the clip outline as one rounded rectangle for the card plus square rectangles
		/// over the corners that touch a neighbouring card, so only outer corners stay rounded.
		/// Horizontally it uses fixed margins instead of the view's X, so the clip stays on the
		/// card's row while the view slides. Vertically it follows GetY.
		/// </summary>
		Path GetPath (View itemView, int adapterPosition, float leftMargin, float topMargin, float rightMargin, float bottomMargin, int radius)
		{
			Path path = new Path ();

			// A section's first item that is not the last in the history gets square bottom
			// corners. For example, with radius 8 and card bottom at y = 200, the rectangle spans
			// y 184 to 200.
			if (ItemOnTop (adapterPosition)) {
				// If the "upper" item, we need to remove it's lower part margin to avoid shadows over the adjacents items
				RectF r = new RectF (
							  leftMargin,
								   itemView.GetY () + itemView.MeasuredHeight - bottomMargin - (2 * radius),
							   itemView.MeasuredWidth + rightMargin,
								   itemView.GetY () + itemView.MeasuredHeight - bottomMargin);

                path.AddRect(r, Path.Direction.Cw);
			}

			// The last item in the history that is not first in its section gets square top
			// corners over a 2 * radius strip. When an item is both first and last, neither
			// rectangle is added and all four corners stay rounded.
			if (ItemAtBottom (adapterPosition)) {
				// If the "lower" item, we need to remove it's upper part margin to avoid shadows over the adjacents items
				RectF r = new RectF (
							  leftMargin,
								   itemView.GetY () + topMargin,
							   itemView.MeasuredWidth + rightMargin,
								   itemView.GetY () + topMargin + (2 * radius));

                path.AddRect(r, Path.Direction.Cw);
			}

			RectF rAll = new RectF (
							 leftMargin,
								 itemView.GetY () + topMargin,
							 itemView.MeasuredWidth + rightMargin,
								 itemView.GetY () + itemView.MeasuredHeight - bottomMargin);


            path.AddRoundRect(rAll, radius, radius, Path.Direction.Cw);

			return path;
		}



		float GetTopMargin (Resources resources, int adapterPosition)
		{
			// Only the first transaction of a section has a top margin; other rows return 0.
			if (!adapter.IsItemFirstTransactionInSection (adapterPosition)) {
				return 0;
			}


		    return resources.GetDimension(Resource.Dimension.sectionMarginVertical);
		}

		float GetBottomMargin (Resources resources, int adapterPosition)
		{
			// Only the very last item of the whole transaction history has a bottom margin.
			if (!adapter.IsItemLastInTransactionHistory (adapterPosition)) {
				return 0;
			}


		    return resources.GetDimension(Resource.Dimension.lastItemBottomMargin);

		}

		float GetRadius (Resources resources, int adapterPosition)
		{
			// Middle rows get radius 0, which turns the rounded rectangle in GetPath into a plain
			// one.
			if (!adapter.IsItemFirstTransactionInSection (adapterPosition) && !adapter.IsItemLastInTransactionHistory (adapterPosition)) {
				return 0;
			}


		    return resources.GetDimension(Resource.Dimension.sectionRoundedCorner);

		}

		bool ItemOnTop (int adapterPosition)
		{
			return adapter.IsItemFirstTransactionInSection (adapterPosition) && !adapter.IsItemLastInTransactionHistory (adapterPosition);
		}

		bool ItemAtBottom (int adapterPosition)
		{
			return adapter.IsItemLastInTransactionHistory (adapterPosition) && !adapter.IsItemFirstTransactionInSection (adapterPosition);
		}

	}
}
