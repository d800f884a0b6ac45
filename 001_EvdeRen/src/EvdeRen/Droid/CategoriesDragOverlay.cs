/*
 * Shows a full-screen drag layer for category items once ActivateDrag is called. It hides the
 * source item and places a copy in a frame area. The copy follows the finger by changing the
 * frame's padding. On each move, it finds the drag listener under the copy's centre and sends
 * drag-out or drag-over when that listener changes. Over a category of the same item type as the
 * source container, it asks that container to rearrange items and remembers the last destination
 * order. Up or Cancel ends the drag, removes the copy and shows the source again.
 */
using EvdeRen.Logic;
using System;
using Ids = EvdeRen.Data.Ids;
using static EvdeRen.Droid.MultipleScreens;

namespace EvdeRen.Droid;

public class CategoriesDragOverlay : RelativeLayout
{
    public bool IsDragActivated { get; private set; }

    private FrameLayout _dragArea;
    private CategoryItemView _sourceView;
    private ItemsContainer _sourceContainer;
    private CategoryItemView _viewDraggable;
        
    private ICategoryDragEventListener currentItemOver;
    /// <summary>
    /// Order the source was last moved to in the current drag, or -1 before any rearrange; reset in
    /// Initialize and DeactivateDrag.
    /// </summary>
    private int _lastDestIndex;
        
    /// <summary>
    /// Distance from the source view's top-left corner to the first touch, so the copy keeps the
    /// same grab point; touch (130,420) on a view at (100,400) gives (30,20).
    /// </summary>
    private int _offsetX;
    private int _offsetY;

    public CategoriesDragOverlay(Context context) 
        : base(context)
    {
        Initialize();
    }

    public CategoriesDragOverlay(Context context, IAttributeSet attrs) 
        : base(context, attrs)
    {
        Initialize();
    }

    public CategoriesDragOverlay(Context context, IAttributeSet attrs, int defStyle) 
        : base(context, attrs, defStyle)
    {
        Initialize();
    }

    public void Initialize()
    {
        RelativeLayout.LayoutParams lp = new(LayoutParams.MatchParent, LayoutParams.MatchParent);

        SetBackgroundColor(Android.Graphics.Color.Transparent);
        LayoutParameters = lp;

        _dragArea = new FrameLayout(Context);

        RelativeLayout.LayoutParams lpArea = new(LayoutParams.MatchParent, LayoutParams.MatchParent);
        lpArea.AddRule(LayoutRules.AlignParentLeft);
        lpArea.AddRule(LayoutRules.AlignParentTop);
        lpArea.AddRule(LayoutRules.AlignParentRight);
        // The drag area lies between the History view and the bottom layout, so the padding set
        // later is measured inside that band.
        lpArea.AddRule(LayoutRules.Above, Ids.CategoriesDragOverlayBottomLayout);
        lpArea.AddRule(LayoutRules.Below, Resource.Id.History);

        _dragArea.LayoutParameters = lpArea;

        AddView(_dragArea);

        // Hidden and inactive until ActivateDrag runs.
        Visibility = ViewStates.Gone;
        IsDragActivated = false;
        _lastDestIndex = -1;
    }

    public override bool OnTouchEvent(MotionEvent e)
    {
        // Returning false while no drag is active lets touches pass through the overlay.
        if (!IsDragActivated)
        {
            return false;
        }

        base.OnTouchEvent(e);

        if (e.Action == MotionEventActions.Up || e.Action == MotionEventActions.Cancel)
        {
            DeactivateDrag();
            return true;
        }

        // Raw screen coordinates minus the grab offset give the copy's top-left corner; raw
        // (200,500) with offset (30,20) gives (170,480).
        UpdateOverlayItemPosition((int)e.RawX - _offsetX, (int)e.RawY - _offsetY);

        return true;
    }

    public void ActivateDrag(EvdeRen.Data.Category category, CategoryItemView sourceView, int downTouchX, int downTouchY)
    {
        IsDragActivated = true;

        _sourceView = sourceView;
        // This container is the one asked to rearrange items and whose ItemsType gates
        // rearranging.
        _sourceContainer = sourceView.FindParentItemsContainer() as ItemsContainer;
        CreateOverlayItem(category);

        int[] getCoords = new int[2];
        sourceView.GetLocationOnScreen(getCoords);
        int coordX = getCoords[0];
        int coordY = getCoords[1];

        _offsetX = downTouchX - coordX;
        _offsetY = downTouchY - coordY;

        // The copy starts 10 pixels above the source's screen position, and this first call
        // already runs the hit test.
        UpdateOverlayItemPosition(coordX, coordY - 10);

        Visibility = ViewStates.Visible;
        // Invisible, not Gone, so the source keeps its slot in the layout while the copy moves.
        sourceView.Visibility = ViewStates.Invisible;
    }

    public void DeactivateDrag()
    {
        IsDragActivated = false;
        RemoveOverlayItem();

        // Uses the view stored by ActivateDrag, so a drag must have been activated first.
        _sourceView.Visibility = ViewStates.Visible;
        _lastDestIndex = -1;
    }
        
    private void CreateOverlayItem(EvdeRen.Data.Category category)
    {
        // Any earlier copy is removed from the area and disposed before a new one is made.
        _dragArea.RemoveAllViews();
        if (_viewDraggable != null)
        {
            _viewDraggable.Dispose();
        }

        _viewDraggable = new CategoryItemView(Context);

        var expenseColor = IoCContainer.Container.Resolve<EvdeRen.Logic.Categories.ICategoryUiController>().ColorForExpense(category.Uid)[category.Uid];
        _viewDraggable.SetCategory(category, expenseColor);

        _viewDraggable.LayoutParameters = new FrameLayout.LayoutParams(ItemWidth, ItemHeight);
        _viewDraggable.SetBackgroundColor(Android.Graphics.Color.Transparent);
        _viewDraggable.EnableEditMode();

        _dragArea.AddView(_viewDraggable);
    }

    private void RemoveOverlayItem()
    {
        _dragArea.RemoveAllViews();
    }

    private void UpdateOverlayItemPosition(int x, int y)
    {
        // The copy is moved by padding the full-size frame rather than by moving the view; the hit
        // test uses the copy's centre, so (170,480) with a 100x120 item tests (220,540).
        _dragArea.SetPadding(x, y - ActionBarHeight, 0, 0);
        ProcessRearrange(x + (ItemWidth / 2), y + (ItemHeight / 2));
    }

    private void ProcessRearrange(int x, int y)
    {
        //looking for new destination
        ICategoryDragEventListener next = MainScreenActivity.Current.EventListener.FindCategoryDragListenerAt(Math.Max(x, 0), Math.Max(y, 0));

        CategoryDragEventArgs args = new();

        // Events fire only when the listener under the centre changes, so hovering over one target
        // sends nothing more.
        if (currentItemOver != next)
        {
            //mouse out for previous
            if (currentItemOver != null)
            {
                currentItemOver.OnDragOut(args);
            }

            //mouse over for new destination
            if (next != null)
            {
                next.OnDragOver(args);
            }

            currentItemOver = next;

            //start rearranging
            if (next != null && next.IsCategory && next.GetItemType() == _sourceContainer.ItemsType)
            {
                int newIndex = next.Category.Order;
                // The first move uses the source's own Order, and later moves use the last
                // destination; source order 2 over order 5 calls RearrangeItems(5,2,...), then
                // over order 3 calls RearrangeItems(3,5,...).
                int oldIndex = _lastDestIndex == -1 ? _sourceView.Category.Order : _lastDestIndex;

                _sourceContainer.RearrangeItems(newIndex, oldIndex, next as CategoryItemView, _sourceView);
                _lastDestIndex = newIndex;

                // Marking the source view as the current target means a later lookup that returns
                // it is not treated as a change.
                currentItemOver = _sourceView;
            }
        }
    }
}

/// <summary>
/// Carries no data; an empty instance is passed to OnDragOut and OnDragOver.
/// </summary>
public class CategoryDragEventArgs
{
}
