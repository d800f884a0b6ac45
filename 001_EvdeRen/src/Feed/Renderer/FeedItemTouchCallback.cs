/*
 * Handles swipe gestures on feed rows. Drag-to-move is disabled. The adapter decides per position
 * which swipe directions are allowed and receives the completed swipe. While a row is swiped,
 * OnChildDraw clips the canvas to the row's card shape, built from the adapter's section flags,
 * then paints the revealed background. A right swipe shows blue "Return" text for debt
 * transactions or green with a repeat icon for others; a left swipe shows red with a trash icon.
 * Icons and text paint are created once in the constructor and reused on every frame.
 */
using System;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.RecyclerView.Widget;
using Feed.Adapter;
using ItemTouchHelper = AndroidX.RecyclerView.Widget.ItemTouchHelper;

namespace Feed.Renderer
{
    public class FeedItemTouchCallback : ItemTouchHelper.SimpleCallback
    {
        private IAdapterItemTouchCallback adapter;
        private Bitmap trashIcon;
        private Bitmap repeatIcon;
        private Paint returnDebtPaint;

        /// <summary>
        /// Bitmaps and paint are built here, so each draw frame avoids decoding resources.
        /// </summary>
        public FeedItemTouchCallback(Android.Content.Context context, int dragDirs, int swipeDirs,
                                     IAdapterItemTouchCallback adapter)
                : base(dragDirs, swipeDirs)
        {
            this.adapter = adapter;
            trashIcon = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.trash_icon);
            repeatIcon = BitmapFactory.DecodeResource(context.Resources, Resource.Drawable.repeat_icon);
            returnDebtPaint = new Paint();
            returnDebtPaint.AntiAlias = true;
            returnDebtPaint.TextSize = context.Resources.GetDimension(Resource.Dimension.font_big_16);
            returnDebtPaint.Color = Color.White;
        }

        /// <summary>
        /// Returning false rejects every drag-and-drop reorder.
        /// </summary>
        public override bool OnMove(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, RecyclerView.ViewHolder target)
        {
            return false;
        }

        /// <summary>
        /// Start goes to OnItemSwipeToLeft; any other direction, End included, goes to
        /// OnItemSwipeToRight.
        /// </summary>
        public override void OnSwiped(RecyclerView.ViewHolder viewHolder, int direction)
        {
            if (direction == ItemTouchHelper.Start)
            {
                adapter.OnItemSwipeToLeft(viewHolder.AdapterPosition);
            }
            else
            {
                adapter.OnItemSwipeToRight(viewHolder.AdapterPosition);
            }
        }

        /// <summary>
        /// Every swipe and settle animation lasts 500 ms, whatever its type or distance.
        /// </summary>
        public override long GetAnimationDuration(RecyclerView p0, int p1, float p2, float p3)
        {
            return 500;
        }

        /// <summary>
        /// A row must be dragged past half its width to count as swiped.
        /// </summary>
        public override float GetSwipeThreshold(RecyclerView.ViewHolder p0)
        {
            return 0.5f;
        }

        /// <summary>
        /// Multiplying the default fling velocity by 30 makes a quick fling almost never dismiss a
        /// row, so the distance threshold decides in practice.
        /// </summary>
        public override float GetSwipeEscapeVelocity(float defaultValue)
        {
            return defaultValue*30;
        }

        /// <summary>
        /// The adapter can return 0 for rows such as headers so they cannot be swiped.
        /// </summary>
        public override int GetSwipeDirs(RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder)
        {
            return adapter.GetItemViewSwipeDirs(viewHolder.AdapterPosition);
        }

        public override void OnChildDraw(Canvas c, RecyclerView recyclerView, RecyclerView.ViewHolder viewHolder, float dX, float dY,
                                         int actionState, bool isCurrentlyActive)
        {
            base.OnChildDraw(c, recyclerView, viewHolder, dX, dY, actionState, isCurrentlyActive);
            var resources = recyclerView.Context.Resources;
            View itemView = viewHolder.ItemView;
            var adapterPosition = viewHolder.AdapterPosition;
            // NoPosition occurs while a row is being removed or laid out; nothing beyond the base
            // drawing is done then.
            if (adapterPosition == RecyclerView.NoPosition)
            {
                return;
            }

            // Margins and radius depend on the row's position in its section, so the clip matches
            // the card's visible outline.
            var itemTopMargin = GetTopMargin(resources, adapterPosition);
            var itemLeftMargin = resources.GetDimension(Resource.Dimension.table_item_x_margin);
            var itemRightMargin = resources.GetDimension(Resource.Dimension.table_item_right_margin_feed);
            var itemBottomMargin = GetBottomMargin(resources, adapterPosition);
            var radius = (int) GetRadius(resources, adapterPosition);

            try
            {
                // Below API 18, clipping a path needs software layers, so both views are switched
                // before ClipPath.
                if ((int) Build.VERSION.SdkInt < 18)
                {
                    recyclerView.SetLayerType(LayerType.Software, (Paint) null);
                    itemView.SetLayerType(LayerType.Software, (Paint) null);
                }

                var path = GetPath(
                    itemView,
                    adapterPosition,
                    itemTopMargin,
                    itemLeftMargin,
                    itemRightMargin,
                    itemBottomMargin,
                    radius);

                c.ClipPath(path);
            }
            catch (Exception ex)
            {
                Console.WriteLine($" ******* RenderItemTouchCallback :: ClipPath unsupported exception = { ex}");
            }

            if (actionState == ItemTouchHelper.ActionStateSwipe)
            {
                // Positive dX means the row is moving right, uncovering its left side.
                if (dX > 0)
                {
                    if (adapter.IsDebtTransaction(adapterPosition))
                    {
                        c.DrawColor(resources.GetColor(Resource.Color.text_blue));
                        // Ascent is negative and descent positive, so their sum gives a text
                        // height used to centre the baseline vertically. Example: ascent -30,
                        // descent 8 gives 22; for a 100px row the baseline is at top + 39 + 22 =
                        // top + 61.
                        var alignCenterSwapDigit = Math.Abs(returnDebtPaint.GetFontMetrics().Descent + returnDebtPaint.GetFontMetrics().Ascent);
                        c.DrawText(EvdeRen.Data.Text.Current.Return.ToUpper(), itemView.Left + itemLeftMargin, itemView.Top + (itemView.MeasuredHeight - alignCenterSwapDigit) / 2 + alignCenterSwapDigit, returnDebtPaint);
                    }
                    else
                    {
                        c.DrawColor(resources.GetColor(Resource.Color.green));
                        c.DrawBitmap(repeatIcon, itemView.Left + itemLeftMargin, itemView.Top + (itemView.MeasuredHeight - repeatIcon.Height)/2, null);
                    }
                }
                else
                {
                    c.DrawColor(resources.GetColor(Resource.Color.red));
                    // The icon is placed against the right edge, inset by the same margin used on
                    // the left.
                    c.DrawBitmap(trashIcon, itemView.Right - trashIcon.Width - itemLeftMargin, itemView.Top + (itemView.MeasuredHeight - repeatIcon.Height) / 2, null);
                }
            }
        }

        /// <summary>
        /// Builds the clip as a union of shapes. The centre rectangle has all corners rounded by
        /// radius. If the row is first in its section but not last, a square strip over the bottom
        /// 2*radius hides the bottom rounding. If it is last but not first, a strip over the top
        /// hides the top rounding. A row that is both first and last keeps all four corners
        /// rounded.
        /// </summary>
        Path GetPath(View itemView, int adapterPosition, float topMargin, float leftMargin, float rightMargin,
                     float bottomMargin, int radius)
        {
            var path = new Path();
            if (ItemOnTop(adapterPosition))
            {
                var rectTop = new RectF(
                    leftMargin,
                    itemView.GetY() + itemView.MeasuredHeight - bottomMargin - 2 * radius,
                    itemView.MeasuredWidth + rightMargin,
                    itemView.GetY() + itemView.MeasuredHeight - bottomMargin);
                path.AddRect(rectTop, Path.Direction.Cw);
            }

            if (ItemAtBottom(adapterPosition))
            {
                var rectBottom = new RectF(
                    leftMargin,
                    itemView.GetY() + topMargin,
                    itemView.MeasuredWidth + rightMargin,
                    itemView.GetY() + topMargin + 2 * radius);
                path.AddRect(rectBottom, Path.Direction.Cw);
            }

            var rectCenter = new RectF(
                leftMargin,
                itemView.GetY() + topMargin,
                itemView.MeasuredWidth + rightMargin,
                itemView.GetY() + itemView.MeasuredHeight - bottomMargin);

            path.AddRoundRect(rectCenter, radius, radius, Path.Direction.Cw);
            return path;
        }

        /// <summary>
        /// Only the first transaction of a section gets the card's top padding; inner rows use 0.
        /// </summary>
        float GetTopMargin(Resources resources, int adapterPosition)
        {
            if (!adapter.IsItemFirstTransactionInSection(adapterPosition))
                return 0;
            return resources.GetDimension(Resource.Dimension.card_padding);
        }

        /// <summary>
        /// Only the last row of a transaction history gets the bottom feed padding.
        /// </summary>
        float GetBottomMargin(Resources resources, int adapterPosition)
        {
            if (!adapter.IsItemLastInTransactionHistory(adapterPosition))
                return 0;
            return resources.GetDimension(Resource.Dimension.card_feed_padding);
        }

        /// <summary>
        /// Inner rows get radius 0, so their clip is a plain rectangle.
        /// </summary>
        float GetRadius(Resources resources, int adapterPosition)
        {
            if (!(adapter.IsItemFirstTransactionInSection(adapterPosition)
                  || adapter.IsItemLastInTransactionHistory(adapterPosition)))
                return 0;
            return resources.GetDimension(Resource.Dimension.table_item_small_radius);
        }

        bool ItemOnTop(int adapterPosition)
        {
            return adapter.IsItemFirstTransactionInSection(adapterPosition) &&
                   !adapter.IsItemLastInTransactionHistory(adapterPosition);
        }

        bool ItemAtBottom(int adapterPosition)
        {
            return adapter.IsItemLastInTransactionHistory(adapterPosition) &&
                   !adapter.IsItemFirstTransactionInSection(adapterPosition);
        }
    }
}
