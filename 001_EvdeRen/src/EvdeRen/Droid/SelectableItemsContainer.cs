/*
 * Lays out selectable category coins in pages of lines and tracks a single selected category.
 * Update rebuilds the coins for every type in ItemsType, and SelectCategory checks one coin and
 * unchecks the rest. Taps reach OnItemSelected, which updates the checks and raises
 * CategorySelected. The selected UId survives Update, so a rebuilt list checks it again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Android.Widget;
using EvdeRen.Data;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Droid
{
    public class SelectableItemsContainer : BaseItemsContainer
    {
        private readonly List<SelectableCoinItemView> _items = new List<SelectableCoinItemView>();
        private List<Category> _categories = new List<Category>();
        private string _selectedUid;

        /// <summary>
        /// Initialised with an empty handler so it can be raised with no subscribers.
        /// </summary>
        public event Action<string> CategorySelected = uid => { };

        public SelectableItemsContainer(Context context) : base(context)
        {
        }

        public CategoryType[] ItemsType { get; set; } = new CategoryType[0];

        public void Update(int linesCount, bool fromDebtPayoff)
        {
            var categoryUiController = IoCContainer.Container.Resolve<ICategoryUiController>();
            // Several types map to the accounts panel, so the same category can come back more
            // than once; grouping by Uid keeps its first occurrence. Closed goals are dropped only
            // when fromDebtPayoff is set.
            _categories = ItemsType
                .SelectMany(type => categoryUiController.GetForUIPanel(PanelOf(type)))
                .Where(category => !category.Deleted && !(fromDebtPayoff && category.GoalClosed))
                .GroupBy(category => category.Uid)
                .Select(group => group.First())
                .ToList();

            ClearLayout();
            _items.Clear();
            // Zero or negative line counts are treated as one line.
            var itemsPerPage = ItemsPerLine * Math.Max(linesCount, 1);
            for (var index = 0; index < _categories.Count; index++)
            {
                var item = new SelectableCoinItemView(Context);
                item.SetCategory(_categories[index]);
                var uid = _categories[index].Uid;
                item.OnCoinSelected = selectedUid => OnItemSelected(selectedUid);
                if (uid == _selectedUid)
                {
                    item.Check();
                }
                _items.Add(item);

                var page = Pages.GetAt(index / itemsPerPage);
                var line = Lines.GetAt(index / ItemsPerLine);
                if (index % itemsPerPage == 0)
                {
                    PagesHolder.AddView(page);
                }
                if (index % ItemsPerLine == 0)
                {
                    page.AddView(line);
                }
                line.AddView(item);
            }
        }

        // Daily, Expenses and Goal coins live on the accounts panel (drawn as the Debt coin is, see BaseCoinView)
        private static CategoryType PanelOf(CategoryType type) =>
            type == CategoryType.Daily || type == CategoryType.Expenses || type == CategoryType.Goal ? CategoryType.Account : type;

        public void SelectCategory(string uid)
        {
            _selectedUid = uid;
            // The loop is bounded by both lists, and a UId that matches no coin unchecks them all.
            for (var index = 0; index < _items.Count && index < _categories.Count; index++)
            {
                if (_categories[index].Uid == uid)
                {
                    _items[index].Check();
                }
                else
                {
                    _items[index].Uncheck();
                }
            }
        }

        public string SelectFirstItem()
        {
            var first = _categories.FirstOrDefault();
            if (first == null)
            {
                return null;
            }
            // as if tapped: the screen fills in what the selection implies (the debt pay-off its amount)
            OnItemSelected(first.Uid);
            return first.Uid;
        }

        private void OnItemSelected(string uid)
        {
            SelectCategory(uid);
            CategorySelected(uid);
        }

        public override bool OnTouchEvent(MotionEvent e)
        {
            // The coins are iterated over a copy, so a handler that calls Update and clears _items
            // does not break the loop. The first coin containing the touch consumes it.
            foreach (var item in _items.ToList())
            {
                if (TouchHelper.OnTouchIfInside(e, item))
                {
                    return true;
                }
            }
            return base.OnTouchEvent(e);
        }
    }
}
