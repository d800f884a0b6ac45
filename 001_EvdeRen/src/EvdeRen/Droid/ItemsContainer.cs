/*
 * Lays out one panel's category tiles as horizontally paged grids. Each line holds four tiles,
 * each page holds a fixed number of lines, and the tiles are followed by an add-new tile and then
 * empty filler tiles. Update asks the category UI controller for the panel's categories and
 * compares them with a copied snapshot from the previous pass. It then either rebuilds every page
 * or refreshes only the changed tiles. In lazy mode, pages away from the visible one get filler
 * views at first and are filled later through LoadPageNeeded. Tiles are cached per category Uid.
 * Each tile's Category.Order is rewritten to its grid slot, and the hit-testing and drag
 * rearranging methods rely on that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Data.Helpers;
using EvdeRen.Droid.Helpers;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;
using IoCContainer = EvdeRen.Logic.IoCContainer;
using Math = System.Math;
using Point = Android.Graphics.Point;
using Timer = System.Timers.Timer;

namespace EvdeRen.Droid
{
    public class ItemsContainer : BaseItemsContainer
    {
        public bool IsActive
        {
            get => _isActive;
            // Pushes the flag to every cached category tile; OnTouchEvent also returns false early
            // while the container is inactive.
            set
            {
                _isActive = value;
                foreach (KeyValuePair<string, CategoryItemView> val in _categoryItemViews)
                {
                    val.Value.IsActive = _isActive;
                }
            }
        }

        private bool _isActive = true;
	    private ExpenseColorCache _expenseColorCache;

        /// <summary>
        /// Built with a factory that makes a new CategoryItemView per key; keys are category Uids,
        /// so a category keeps its tile across rebuilds until ClearWhere drops it.
        /// </summary>
        private AutoDictionary<string, CategoryItemView> _categoryItemViews;
        private AddNewItemView _newItemView;
        /// <summary>
        /// Filler tiles keyed by a slot index minus the number of cached category tiles.
        /// </summary>
        private AutoDictionary<int, EmptyItemView> _emptyViews;
        private List<Category> _categories;
        /// <summary>
        /// Deep copies (via Copy) of the categories from the previous pass; UpdateProgressOnly and
        /// GetDiffCategories compare the fresh list against them.
        /// </summary>
        private List<Category> _oldCategories;

        private bool _editMode;

        private bool _lastColoredExpenses;
        private bool _lastShowBudget;
        /// <summary>
        /// 500 ms timer, made one-shot in Initialize. It starts on ACTION_DOWN over empty space and
        /// stops on any other action, so it fires only when the finger stays down without moving.
        /// </summary>
        private Timer _longClickTimer = new Timer(500);

        /// <summary>
        /// Running index into Lines across all pages during a full rebuild; reset to 0 first so
        /// line layouts are reused in the same order each time.
        /// </summary>
        private int _linesTotalIndex;

        private ICategoryUiController _categoryUiController;
        private ISettingsService settingsService;

        public int ItemsCount => _categoryItemViews.Count;

        /// <summary>
        /// Pages that received real category tiles during the last full rebuild; handed to
        /// LoadPageController.
        /// </summary>
        private List<int> _loadedPagesIndexes;
        /// <summary>
        /// Once categories plus the add tile exceed 36 slots, a rebuild gives real tiles only to
        /// the current page and its two neighbours.
        /// </summary>
        private const int maxFullUpdateItemsCount = 36;

        /// <summary>
        /// This JNI constructor skips Initialize, so the view caches and the long-click wiring are
        /// not set up on this path.
        /// </summary>
        public ItemsContainer(IntPtr dnu, Android.Runtime.JniHandleOwnership jho)
            : base(dnu, jho) { }

        public ItemsContainer(Context context)
            : base(context) => Initialize();

        public ItemsContainer(Context context, IAttributeSet attrs)
            : base(context, attrs) => Initialize();

        public ItemsContainer(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle) => Initialize();

        private void ResolveDependecies()
        {
            settingsService = IoCContainer.Container.Resolve<ISettingsService>();
            _categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
        }

        private void Initialize()
        {
            // Dependencies are resolved first because the initialization block below reads
            // settingsService.
            ResolveDependecies();
            Watcher.Instance.RunNewInstance("ItemsContainer.Initialize", () =>
            {
                LastLinesCount = 1;
                _expenseColorCache = new ExpenseColorCache(IoCContainer.Container.Resolve<ICategoryUiController>());
                _newItemView = new AddNewItemView(Context);
                _emptyViews = new AutoDictionary<int, EmptyItemView>((index) => new EmptyItemView(Context));
                _categoryItemViews = new AutoDictionary<string, CategoryItemView>((categoryId) => new CategoryItemView(Context));
                // Setting snapshots that Update compares against to spot a change that needs a
                // full rebuild.
                _lastColoredExpenses = settingsService.ColoredExpensesEnabled;
                _lastShowBudget = settingsService.ShowBudgettingValuesInMainScreen;

                // The Handler is tied to the creating thread's looper. System.Timers.Timer raises
                // Elapsed on a pool thread, so the timer path posts OnLongClick back through it
                // before any view is touched.
                var h = new Handler();
                _longClickTimer.AutoReset = false;
                _longClickTimer.Elapsed += (sender, e) => h.Post(() => OnLongClick(null, null));
                LongClickable = true;
                // Platform long clicks and the timer both end in OnLongClick.
                LongClick += OnLongClick;
            }, 20);
        }

        /// <summary>
        /// Shifts every tile after the deleted one down by one so orders stay contiguous. For
        /// example, deleting Order 2 of five turns orders 3 and 4 into 2 and 3. ToList takes the
        /// matches before they are changed; the orders are then saved through UpdateOrders and the
        /// deleted tile is dropped from the cache.
        /// </summary>
        public void UpdateOrdersAfterCategoryDeleted(Category deletedCategory)
        {
            foreach (var categoryItemView in _categoryItemViews.Values.Where(c => c.Category.Order > deletedCategory.Order).ToList())
            {
                categoryItemView.Category.Order--;
            }
            _categoryUiController.UpdateOrders();

            _categoryItemViews.ClearWhere(categoryId => categoryId == deletedCategory.Uid);
        }

        /// <summary>
        /// coinIndex is a position in the category list from the last Update or LoadPage; the tile
        /// is found through that category's Uid.
        /// </summary>
        public PointF GetCoinLocationOnScreen(int coinIndex)
        {
            return _categoryItemViews.GetAt(_categories[coinIndex].Uid).GetCoinLocationOnScreen();
        }

        /// <summary>
        /// Only Expense, Income and AccountFrom tiles refresh their lock icon; the add tile always
        /// does.
        /// </summary>
        public void UpdateLockIconVisibility()
        {
            foreach (CategoryItemView view in _categoryItemViews.Values)
            {
                if (view.Category.CategoryType == CategoryType.Expense ||
                    view.Category.CategoryType == CategoryType.Income ||
                    view.Category.CategoryType == CategoryType.AccountFrom)
                {
                    view.UpdateLockIconVisibility();
                }
            }
            _newItemView.UpdateLockIconVisibility();
        }

        public void UpdateCategoriesText()
        {
            foreach (CategoryItemView itemView in _categoryItemViews.Values)
            {
                itemView.UpdateText();
            }
        }

        /// <summary>
        /// The linesCount argument is overwritten before it is used. Expense panels get 4 lines
        /// when the income panel is minimized and 3 otherwise; every other type gets 1.
        /// LastLinesCount keeps the value for hit-testing and rearranging.
        /// </summary>
        public void Update(bool rearrangeOnly, int linesCount = -1, bool afterActionExpand = false)
        {
            Watcher.Instance.RunNewInstance($"ItemsContainer.Update MainCycle ItemsType ={ItemsType}", () =>
            {
                if (ItemsType == CategoryType.Expense)
                {
                    linesCount = settingsService.IncomePanelMinimized ? 4 : 3;
                    LastLinesCount = linesCount;
                }
                else
                {
                    linesCount = LastLinesCount = 1;
                }

                bool requestFullUpdate = true;
                _categories = _categoryUiController.GetForUIPanel(ItemsType, false).ToList();
                // Must run after _categories is refreshed and before GetDiffCategories, which
                // replaces the snapshot with the new list.
                bool updateProgressOnly = UpdateProgressOnly();
                var diffCategories = GetDiffCategories(rearrangeOnly);

                // A null diff list comes from the first pass, an empty snapshot or rearrangeOnly.
                // Together with a changed set or order of Uids, or edit mode, it forces a full
                // rebuild.
                if (diffCategories == null || !updateProgressOnly || _editMode)
                {
                    requestFullUpdate = true;
                }
                else if (diffCategories.Count >= 0)
                {
                    requestFullUpdate = false;
                }

                // A change in either display setting forces a full rebuild even when the
                // categories are unchanged, and the new value is remembered.
                if (_lastColoredExpenses != settingsService.ColoredExpensesEnabled)
                {
                    _lastColoredExpenses = settingsService.ColoredExpensesEnabled;
                    requestFullUpdate = true;
                }

                if (_lastShowBudget != settingsService.ShowBudgettingValuesInMainScreen)
                {
                    _lastShowBudget = settingsService.ShowBudgettingValuesInMainScreen;
                    requestFullUpdate = true;
                }

                if (requestFullUpdate)
                {
                    //Remove unused CategoryItemViews
                    _categoryItemViews.ClearWhere(categoryId => !_categoryUiController.IsCategoryExists(categoryId)
                                                                || _categoryUiController.Get(categoryId).Deleted);

                    // GetItem fills this list again as pages receive real tiles.
                    _loadedPagesIndexes = new List<int>();
                    // Detaches pages and lines so they can be re-added; the cached tiles
                    // themselves are kept.
                    ClearLayout();

                    if (ItemsType == CategoryType.Expense)
                    {
                        // Colors for every expense category are prepared before any tile reads
                        // them through GetValue.
                        _expenseColorCache.PrepareCache(_categories.Select(c => c.Uid));
                    }

                    // Snapshot that the next Update compares against.
                    CopyOldCategories();

                    int itemsIndex = 0;
                    int pagesIndex = 0;
                    _linesTotalIndex = 0;
                    var itemsCount = _categories.Count;
                    // Counts pages as categories plus the add tile, divided by slots per page and
                    // rounded up.
                    var pagesCount = CreateLoadedPageController(itemsCount, linesCount);

                    Watcher.Instance.RunNewInstance("ItemsContainer.Update.LoadLayoutPages", () =>
                     {
                         //Loop by pages
                         while (itemsIndex <= itemsCount)
                         {
                             //Create linear layout for page
                             LinearLayout page = Pages.GetAt(pagesIndex);
                             // The slot at index itemsCount is the add tile, and each call
                             // consumes 4 × linesCount slots, so the loop stops after the page
                             // holding the add tile. For 10 categories on 1 line, the pages cover
                             // slots 0–3, 4–7 and 8–11; slot 10 is the add tile, slot 11 is a
                             // filler, and the loop ends at 12.
                             itemsIndex = LoadLayoutForPage(page, _categories, linesCount,
                                 itemsIndex, pagesIndex, itemsCount, pagesCount,
                                 rearrangeOnly, afterActionExpand);
                             pagesIndex++;

                             PagesHolder.AddView(page);

                         }

                         // Tells the page controller which pages already hold real tiles.
                         LoadPageController.InitWithIndexes(_loadedPagesIndexes);
                     }, 20);
                }
                else
                {
                    // Partial path: the category set and order are unchanged, so only tiles whose
                    // data differ are refreshed in place.
                    if (diffCategories.Count > 0)
                    {
                        if (ItemsType == CategoryType.Expense)
                        {
                            //If expense items we can calculate colors on another thread
                            ThreadPool.QueueUserWorkItem(obj =>
                            {
                                // Expense colors are computed on a pool thread, and the tiles are
                                // then updated on the UI thread in OnColorChachePrepared.
                                _expenseColorCache.PrepareCache(GetCategoriesUid(diffCategories));
                                (Context as Activity).RunOnUiThread(() => OnColorChachePrepared(diffCategories));
                            });
                        }
                        else
                        {
                            //Update partially only if item count is equal and update progress only
                            foreach (var category in diffCategories)
                            {
                                var view = _categoryItemViews.GetAt(category.Uid);
                                // Non-expense tiles always get the default color.
                                view.SetCategory(category, ExpenseColor.Default);
                                view.UpdateLockIconVisibility();
                            }
                        }
                    }
                }

            }, 20);
        }

        /// <summary>
        /// Fills one page line by line and returns the next slot index. A slot below count holds a
        /// category, a slot equal to count holds the add tile, and a slot above count holds a
        /// filler.
        /// </summary>
        private int LoadLayoutForPage(LinearLayout page, List<Category> categories,
            int linesCount, int itemsIndex, int pagesIndex, int count, int pagesCount,
            bool rearrangeOnly, bool afterDrag)
        {
            //count is 1 less index of add element 
            int pageCount = (count + 1) / (4 * linesCount) + 1;
            // With 40 categories, 41 slots exceed 36, so lazy mode is on.
            bool isLazyMode = count + 1 > maxFullUpdateItemsCount;
            // In lazy mode with a current page of 2, pages 1, 2 and 3 get real tiles and the rest
            // get fillers.
            int currentPage = GetCurrentPage(linesCount, pagesCount, afterDrag);
            //For each page add lines
            for (int i = 0; i < linesCount; i++)
            {
                LinearLayout line = Lines.GetAt(_linesTotalIndex);
                _linesTotalIndex++;
                page.AddView(line);
                //For each line add items
                for (int k = 0; k < 4; k++)
                {
                    ItemView view = null;
                    if (itemsIndex > count)
                    {
                        // Filler key is offset by the number of cached category tiles.
                        view = _emptyViews.GetAt(itemsIndex - _categoryItemViews.Count);
                    }
                    else if (itemsIndex == count)
                    {
                        view = _newItemView;
                        // The add tile refreshes its lock icon each time it is placed.
                        _newItemView.UpdateLockIconVisibility();
                    }
                    else
                    {
                        bool condition = isLazyMode ? (currentPage == pagesIndex || currentPage == pagesIndex - 1 || currentPage == pagesIndex + 1) : (currentPage < pageCount);
                        view = GetItem(categories, condition, pagesIndex, itemsIndex, rearrangeOnly);
                        // Rewrites Order to the grid slot so orders run from 0 without gaps; the
                        // drag and hit-test methods look tiles up by Order.
                        _categories[itemsIndex].Order = itemsIndex;
                    }

                    //like animation hack for editmode
                    var categoryItemView = view as CategoryItemView;
                    // Cached tiles may carry an edit state from an earlier pass, so the current
                    // mode is applied each time a tile is placed.
                    if (categoryItemView != null)
                    {
                        if (_editMode)
                        {
                            (categoryItemView).EnableEditMode();
                        }
                        else
                        {
                            categoryItemView.DisableEditMode();
                        }
                    }
                    line.AddView(view);
                    // The slot index keeps counting across lines and pages; the caller passes it
                    // back in for the next page.
                    itemsIndex++;
                }
            }
            return itemsIndex;
        }

        /// <summary>
        /// Ceiling division over categories plus the add tile. With 12 categories on 3 lines, 13
        /// slots fill one 12-slot page with 1 left over, giving 2 pages. The controller is replaced
        /// on every full rebuild.
        /// </summary>
        private int CreateLoadedPageController(int itemsCount, int linesCount)
        {
            var restItemCount = (itemsCount + 1) % (4 * linesCount);
            var pagesCount = (itemsCount + 1) / (4 * linesCount);
            if (restItemCount != 0)
            {
                pagesCount++;
            }
            LoadPageController = new LoadedPageController(pagesCount, linesCount);
            return pagesCount;
        }

        /// <summary>
        /// Page index is the last recorded scroll offset divided by the page width; for example,
        /// 2160 / 1080 gives page 2.
        /// </summary>
        private int GetCurrentPage(int linesCount, int pagesCount, bool afterDrag)
        {
            //Drag and drop and add expense hack
            int currentPage = (int)Math.Truncate((double)(LastScrollX / PageWidth));
            // After a drag, it clamps to the last page when the stored page lies past the new page
            // count and the stored line count is below linesCount.
            if (afterDrag && LastLinesCount < linesCount && LastCurrentPage >= pagesCount)
            {
                currentPage = pagesCount - 1;
            }
            return currentPage;
        }

        /// <summary>
        /// Returns a real tile when the page is within range or edit mode is on, so every page gets
        /// real tiles in edit mode. Otherwise it returns a filler.
        /// </summary>
        private ItemView GetItem(List<Category> categories, bool condition, int pagesIndex, int itemsIndex, bool rearrangeOnly)
        {
            ItemView view;
            if (condition || _editMode)
            {
                // Each page index is recorded once even though several tiles on it pass through
                // here.
                if (!_loadedPagesIndexes.Contains(pagesIndex))
                {
                    _loadedPagesIndexes.Add(pagesIndex);
                }

                view = _categoryItemViews.GetAt(categories[itemsIndex].Uid);
                (view as CategoryItemView).SetCategory(categories[itemsIndex], _expenseColorCache.GetValue(categories[itemsIndex].Uid));

                if (categories[itemsIndex].CategoryType == CategoryType.Expense ||
                    categories[itemsIndex].CategoryType == CategoryType.Income ||
                    categories[itemsIndex].CategoryType == CategoryType.AccountFrom)
                {
                    (view as CategoryItemView).UpdateLockIconVisibility();
                }
            }
            else
            {
                view = _emptyViews.GetAt(itemsIndex - _categoryItemViews.Count);
            }
            return view;
        }

        /// <summary>
        /// Point of the last ACTION_DOWN in this view's coordinates; later moves are measured from
        /// it.
        /// </summary>
        Point firstTouchPoint = new Point(0, 0);
        /// <summary>
        /// Scroll direction decided for the current gesture. 0 means undecided, -1 means horizontal
        /// and the container scrolls itself, and 1 means vertical and the event is left to the
        /// parent.
        /// </summary>
        int passOnTouchToParent = 0;

        public override bool OnTouchEvent(MotionEvent e)
        {
            // While a drag is active, the overlay gets every event and the tiles get none.
            if (MainScreenActivity.Current.CategoriesDragOverlay.IsDragActivated)
            {
                MainScreenActivity.Current.CategoriesDragOverlay.OnTouchEvent(e);
                return true;
            }
            if (!IsActive)
            {
                return false;
            }
            bool eventHandledByItem = false;
            // Every tile under the touch gets the event, and the loop does not stop at the first
            // match.
            foreach (CategoryItemView itemView in _categoryItemViews.Values)
            {
                if (TouchHelper.OnTouchIfInside(e, itemView))
                {
                    eventHandledByItem = true;
                }
            }

            if (TouchHelper.OnTouchIfInside(e, _newItemView))
            {
                eventHandledByItem = true;
            }

            // Once a tile or the add tile takes the event, the container neither scrolls nor
            // starts the long-press timer.
            if (eventHandledByItem)
            {
                return true;
            }

            if (e.Action == MotionEventActions.Down)
            {
                firstTouchPoint.X = (int)e.GetX();
                firstTouchPoint.Y = (int)e.GetY();
                _longClickTimer.Interval = _longClickTimer.Interval;
                // Restarts the one-shot timer for each new press on empty space.
                _longClickTimer.Start();
            }
            else
            {
                _longClickTimer.Stop();
            }

            // The direction is fixed on the first move: more horizontal than vertical travel means
            // the container scrolls.
            if (passOnTouchToParent == 0 && e.Action == MotionEventActions.Move)
            {                
                if (Math.Abs(e.GetX() - firstTouchPoint.X) > Math.Abs(e.GetY() - firstTouchPoint.Y))
                {
                    passOnTouchToParent = -1;
                }
                else
                {
                    passOnTouchToParent = 1;
                }
            }

            // Within 10 px of the press point the direction resets to undecided. This also holds
            // at ACTION_DOWN itself, where the distance is 0, so each gesture starts undecided.
            if (Math.Abs(e.GetX() - firstTouchPoint.X) < 10
                && Math.Abs(e.GetY() - firstTouchPoint.Y) < 10)
            {
                passOnTouchToParent = 0;
            }

            bool result = false;
            // Horizontal or undecided gestures let the base view scroll.
            if (passOnTouchToParent <= 0)
            {
                result = base.OnTouchEvent(e);
            }

            // Only a horizontal gesture reports the base result; undecided and vertical gestures
            // return false.
            if (passOnTouchToParent >= 0)
            {
                return false;
            }

            return result;
        }

        CategoryType itemsType;

        public CategoryType ItemsType
        {
            get => itemsType;

            // Also retypes the add tile, so Initialize must have run before this is set.
            set
            {
                itemsType = value;
                _newItemView.SetType(itemsType);
            }
        }

        /// <summary>
        /// Puts every cached tile into edit mode and removes the add tile from the layout.
        /// </summary>
        public void EnableEditMode()
        {
            _editMode = true;
            foreach (var categoryItemViewKV in _categoryItemViews)
            {
                categoryItemViewKV.Value.EnableEditMode();
            }
            _newItemView.Visibility = ViewStates.Gone;
        }

        /// <summary>
        /// Leaves edit mode on every cached tile and shows the add tile again.
        /// </summary>
        public void DisableEditMode()
        {
            _editMode = false;
            foreach (var categoryItemViewKV in _categoryItemViews)
            {
                categoryItemViewKV.Value.DisableEditMode();
            }
            _newItemView.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Maps a screen point to a slot. The column is x divided by a quarter of the screen width,
        /// and each scrolled screen adds 4 × LastLinesCount. On the expense panel, the row is
        /// counted below the account panel, plus the income panel unless it is minimized. With
        /// width 1080, x = 600, ScrollX = 1080, 3 lines and row 1, the slot is 2 + 12 + 4 = 18.
        /// </summary>
        public ICoinEventListener FindCoinEventListenerAt(int x, int y, PanelView panel)
        {
            int index = (int)(x / (MultipleScreens.ScreenWidth / 4.0));
            index += 4 * (LastLinesCount * (Math.Max(ScrollX, 0) / MultipleScreens.ScreenWidth));

            if (panel is ExpensePanelView)
            {
                int topY = settingsService.IncomePanelMinimized
                    ? MainScreenActivity.Current.AccountPanel.Height
                    : MainScreenActivity.Current.AccountPanel.Height + MainScreenActivity.Current.IncomePanel.Height;
                int yIndex = (y - topY) / MultipleScreens.ItemHeight;
                if (yIndex < 0)
                {
                    // A point above the panel's top counts as the first row.
                    yIndex = 0;
                }
                index += yIndex * 4;
            }

            // Tiles are found by Order rather than by layout position, so orders must match slots.
            // The slot right after the last category is the add tile, and anything further is
            // null.
            if (index < _categoryItemViews.Count)
            {
                return _categoryItemViews.FirstOrDefault(val => val.Value.Category.Order == index).Value;
            }
            if (index == _categoryItemViews.Count)
            {
                return _newItemView;
            }
            return null;
        }

        /// <summary>
        /// Same slot mapping as FindCoinEventListenerAt, but only category tiles can be drag
        /// targets; the add tile and fillers give null.
        /// </summary>
        public ICategoryDragEventListener FindCategoryDragListenerAt(int x, int y, PanelView panel)
        {
            int index = (int)(x / (MultipleScreens.ScreenWidth / 4.0));
            index += 4 * (LastLinesCount * (Math.Max(ScrollX, 0) / MultipleScreens.ScreenWidth));

            if (panel is ExpensePanelView)
            {
                int topY = settingsService.IncomePanelMinimized
                    ? MainScreenActivity.Current.AccountPanel.Height
                    : MainScreenActivity.Current.AccountPanel.Height + MainScreenActivity.Current.IncomePanel.Height;
                int yIndex = (y - topY) / MultipleScreens.ItemHeight;
                if (yIndex < 0)
                {
                    yIndex = 0;
                }
                index += yIndex * 4;
            }
            if (index >= _categoryItemViews.Count)
            {
                return null;
            }
            return _categoryItemViews.FirstOrDefault(val => val.Value.Category.Order == index).Value;
        }


        /// <summary>
        /// Moves sourceView from slot lastDestIndex to destIndex without a rebuild. Lines are
        /// indexed globally, line k holding slots 4k to 4k+3. Shifting one view across each line
        /// boundary between the two slots therefore slides the whole run by one.
        /// </summary>
        public void RearrangeItems(int destIndex, int lastDestIndex, CategoryItemView destView, CategoryItemView sourceView)
        {
            int sourceIndex = lastDestIndex;
            var destLineIndex = destIndex / 4;
            var sourceLineIndex = sourceIndex / 4;

            // Slots per page use LastLinesCount, so this assumes the line count from the last
            // Update.
            var itemsInPage = 4 * LastLinesCount;

            var destPageIndex = destIndex / itemsInPage;
            var sourcePageIndex = sourceIndex / itemsInPage;

            var indexInPage = destIndex - (destPageIndex * itemsInPage);
            var sourceIndexInPage = sourceIndex - (sourcePageIndex * itemsInPage);

            var indexLineInPage = indexInPage / 4;
            var sourceIndexLineInPage = sourceIndexInPage / 4;

            var indexLine = indexInPage - (indexLineInPage * 4);

            LinearLayout destPage = PagesHolder.GetChildAt(destPageIndex) as LinearLayout;
            LinearLayout sourcePage = PagesHolder.GetChildAt(sourcePageIndex) as LinearLayout;

            LinearLayout destModifyLine = destPage.GetChildAt(indexLineInPage) as LinearLayout;

            ((sourcePage.GetChildAt(sourceIndexLineInPage) as LinearLayout)).RemoveView(sourceView);

            // Moving forward: orders strictly between the two slots drop by one. Each line after
            // the source line, up to the dest line, passes its first view back to the previous
            // line, refilling the gap left by sourceView.
            if (destIndex > sourceIndex)
            {
                foreach (var v in _categoryItemViews.Values)
                {
                    if (v.Category.Order > sourceIndex && v.Category.Order < destIndex)
                    {
                        v.Category.Order--;
                    }
                }

                for (int k = sourceLineIndex + 1; k <= destLineIndex; k++)
                {
                    View view = Lines.GetAt(k).GetChildAt(0);
                    Lines.GetAt(k).RemoveViewAt(0);
                    Lines.GetAt(k - 1).AddView(view);
                }
            }
            else
            {
                // Moving backward: orders strictly between the two slots rise by one. Each line
                // from the dest line to the one before the source line passes its last view to the
                // front of the next line.
                foreach (var v in _categoryItemViews.Values)
                {
                    if (v.Category.Order < sourceIndex && v.Category.Order > destIndex)
                    {
                        v.Category.Order++;
                    }
                }

                for (int k = destLineIndex; k < sourceLineIndex; k++)
                {
                    // The dest line still has four views, so its last is index 3. Each later line
                    // has just received one at the front, so its last is index 4.
                    int index = k == destLineIndex ? 3 : 4;
                    View view = Lines.GetAt(k).GetChildAt(index);
                    Lines.GetAt(k).RemoveViewAt(index);
                    Lines.GetAt(k + 1).AddView(view, 0);
                }
            }

            // Makes sure sourceView has no parent before it is inserted, since a view can have
            // only one.
            if (sourceView.Parent != null)
            {
                (sourceView.Parent as LinearLayout).RemoveView(sourceView);
            }

            (destModifyLine).AddView(sourceView, indexLine);
            // The loops use strict bounds, so the tile at destIndex is shifted here instead.
            // Moving from 2 to 5, orders 3 and 4 become 2 and 3, the dest tile goes from 5 to 4,
            // and the moved tile takes 5.
            sourceView.Category.Order = destIndex;

            if (destIndex != sourceIndex)
            {
                destView.Category.Order = destIndex > sourceIndex ? destView.Category.Order - 1 : destView.Category.Order + 1;
            }
        }

        /// <summary>
        /// Runs on the UI thread once the pool thread has filled the color cache for the changed
        /// expense categories.
        /// </summary>
        private void OnColorChachePrepared(List<Category> diffCategories)
        {
            foreach (var category in diffCategories)
            {
                var view = _categoryItemViews.GetAt(category.Uid);
                view.SetCategory(category, _expenseColorCache.GetValue(category.Uid));
                view.UpdateLockIconVisibility();
            }
        }

        private IEnumerable<string> GetCategoriesUid(List<Category> categories)
        {
            List<string> uids = new List<string>();
            foreach (var category in categories)
            {
                uids.Add(category.Uid);
            }
            return uids;
        }

        /// <summary>
        /// LastScrollX is updated only when a single scroll step moves more than a page width.
        /// LastCurrentPage is recomputed every time; for example, 3240 / 1080 gives page 3.
        /// </summary>
        protected override void OnScrollChanged(int l, int t, int oldl, int oldt)
        {
            base.OnScrollChanged(l, t, oldl, oldt);

            if (Math.Abs(l - oldl) > PageWidth)
            {
                LastScrollX = ScrollX;
            }
            LastCurrentPage = (int)Math.Truncate((double)LastScrollX / (double)PageWidth);
        }

        /// <summary>
        /// Fills the given page with real tiles when asked to load it.
        /// </summary>
        protected override void LoadPageNeeded(int pageIndex)
        {
            LoadPage(pageIndex);
        }

        #region  LoadPage

        /// <summary>
        /// True only when a snapshot exists, has the same length and lists the same Uids in the
        /// same order. In that case only tile contents, not positions, can have changed.
        /// </summary>
        private bool UpdateProgressOnly()
        {
            if (_oldCategories == null)
            {
                return false;
            }

            if (_oldCategories.Count == _categories.Count && CompareOldNewCategories())
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares Uids slot by slot; an empty snapshot counts as matching.
        /// </summary>
        private bool CompareOldNewCategories()
        {
            if (_oldCategories.Count > 0)
            {
                for (int k = 0; k < _oldCategories.Count; k++)
                {
                    if (_oldCategories[k].Uid != _categories[k].Uid)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns null when there is no snapshot, the snapshot is empty or rearrangeOnly is set.
        /// Otherwise it lists the current categories that are missing from the snapshot or for
        /// which IsEqualsToAnotherCategory returns false, and then replaces the snapshot with
        /// copies of the current list.
        /// </summary>
        private List<Category> GetDiffCategories(bool rearrangeOnly)
        {
            if (_oldCategories != null && _oldCategories.Count != 0 && !rearrangeOnly)
            {
                List<Category> diffCategories = new List<Category>();

                foreach (var category in _categories)
                {

                    bool equals = false;
                    //Find by uid
                    Category oldCategory = null;
                    // The search does not stop at a match, so with duplicate Uids the last match
                    // is compared.
                    for (int i = 0; i < _oldCategories.Count; i++)
                    {
                        if (_oldCategories[i].Uid == category.Uid)
                        {
                            oldCategory = _oldCategories[i];
                        }
                    }

                    if (oldCategory != null)
                    {
                        // `equals` ends up true when the comparison reports a difference, which
                        // puts the category in the diff list.
                        equals = !oldCategory.IsEqualsToAnotherCategory(category);
                    }
                    else
                    {
                        diffCategories.Add(category);
                    }

                    if (equals)
                    {
                        diffCategories.Add(category);
                    }
                }

                if (_oldCategories != null)
                {
                    _oldCategories.Clear();
                    foreach (var category in _categories)
                    {
                        _oldCategories.Add(category.Copy());
                    }
                }
                return diffCategories;
            }
            return null;
        }

        /// <summary>
        /// Copies rather than references, so changes made to the live categories later do not alter
        /// the snapshot.
        /// </summary>
        private void CopyOldCategories()
        {
            _oldCategories = new List<Category>();


            foreach (var category in _categories)
            {
                _oldCategories.Add(category.Copy());
            }
        }

        /// <summary>
        /// Rebuilds one page in place. The page is detached, each slot on each line is given a
        /// fresh view, and the page is put back at the same index and marked loaded.
        /// </summary>
        private void LoadPage(int pageIndex)
        {
            if (_categories == null)
            {
                // Fills the category list and colors when no Update has run yet.
                _categories = _categoryUiController.GetForUIPanel(ItemsType, false).ToList();
                _expenseColorCache.PrepareCache(_categories.Select(c => c.Uid));
            }

            LinearLayout page = Pages.GetAt(pageIndex);
            int linesCount = page.ChildCount;

            //Clear page layout
            PagesHolder.RemoveViewAt(pageIndex);

            int index = 0;
            int itemsCount = _categories.Count;

            for (int i = 0; i < linesCount; i++)
            {
                int lineIndex = pageIndex * linesCount + i;
                LinearLayout line = Lines.GetAt(lineIndex);
                page.RemoveViewAt(i);

                for (int k = 0; k < 4; k++)
                {
                    line.RemoveViewAt(k);
                    index = lineIndex * 4 + k;
                    ItemView view = null;
                    // Slots above the category count get fillers, the slot equal to the count gets
                    // the add tile, and the rest get category tiles with their Order reset to the
                    // slot.
                    if (index > itemsCount)
                    {
                        view = _emptyViews.GetAt(index - _categoryItemViews.Count);
                    }
                    else if (index == _categories.Count)
                    {
                        view = _newItemView;
                    }
                    else
                    {
                        view = _categoryItemViews.GetAt(_categories[index].Uid);
                        (view as CategoryItemView).SetCategory(_categories[index],
                            _expenseColorCache.GetValue(_categories[index].Uid));
                        var itemView = view as CategoryItemView;
                        if (itemView != null)
                        {
                            itemView.Category.Order = index;
                        }
                    }

                    // The current edit mode is applied again, just as during a full rebuild.
                    var categoryItemView = view as CategoryItemView;
                    if (categoryItemView != null)
                    {
                        if (_editMode)
                        {
                            categoryItemView.EnableEditMode();
                        }
                        else
                        {
                            categoryItemView.DisableEditMode();
                        }
                    }
                    line.AddView(view, k);
                }
                page.AddView(line, i);
            }
            PagesHolder.AddView(page, pageIndex);
            LoadPageController.SetPageAsLoaded(pageIndex);
        }

        #endregion

        /// <summary>
        /// Detaches every page and line so the next rebuild can reuse them, while the cached tiles
        /// are kept.
        /// </summary>
        private void ClearLayout()
        {
            PagesHolder.RemoveAllViews();
            foreach (var kv in Lines)
            {
                kv.Value.RemoveAllViews();
            }
            foreach (var kv in Pages)
            {
                kv.Value.RemoveAllViews();
            }
        }

        /// <summary>
        /// Ignored when the panel has no categories or edit mode is already on. Otherwise it
        /// vibrates briefly and asks the main screen to enter edit mode.
        /// </summary>
        private void OnLongClick(object sender, View.LongClickEventArgs e)
        {
            if (_categories.Count == 0)
                return;
            if (_editMode)
                return;

            Vibrator vibrator = (Vibrator)Context.GetSystemService(Context.VibratorService);
            vibrator.Vibrate(50); // duration 50 milliseconds

            MainScreenActivity.Current.EnableEditMode();
        }
    }
}
