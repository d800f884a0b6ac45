/*
 * A full-size panel that lists selectable categories in a SelectableItemsContainer, under an
 * optional title row. The title row stays hidden until ShowTitle and holds a back button that
 * raises ClosePanel, plus a fixed title text. The Setup methods and SetCategory choose which
 * category types the container offers, and Update rebuilds its contents. A selection inside the
 * container is raised again as CategorySelected with the category uid.
 */
using System;
using System.Diagnostics;

using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Enums;
using Java.Lang;

namespace EvdeRen.Droid
{
    public class SelectCategoryPanelView : MarginableView
    {
        /// <summary>
        /// Both events start with an empty handler, so raising them with no subscribers does not
        /// throw.
        /// </summary>
        public event Action<string> CategorySelected = uid => { };
        public event Action ClosePanel = () => { };

        private LinearLayout titleLayout;
        protected SelectableItemsContainer _container;

        public string SelectedCategoryUid { get; set; }

        public SelectCategoryPanelView(IntPtr dnu, JniHandleOwnership jho) : base(dnu, jho)
        {
        }

        public SelectCategoryPanelView(Context context) : base(context)
        {
            Initialize();
        }

        public SelectCategoryPanelView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Times the whole construction and logs the elapsed milliseconds at the end.
            var stopwatch = Stopwatch.StartNew();
            LayoutParameters = new RelativeLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.MatchParent);

            LinearLayout contentHolder = new LinearLayout(Context);
            contentHolder.Orientation = Orientation.Vertical;
            contentHolder.LayoutParameters = new RelativeLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);
            // The holder wraps its content height and stacks the title row above the container.
            AddView(contentHolder);

            titleLayout = new LinearLayout(Context);
            titleLayout.LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent, MultipleScreens.DpToPx(64));
            titleLayout.Orientation = Orientation.Horizontal;
            titleLayout.Visibility = ViewStates.Gone;
            titleLayout.SetGravity(GravityFlags.CenterVertical);
            contentHolder.AddView(titleLayout);


            var closeButton = new ImageButton(Context);

            // The back button is 52 dp wide and action-bar high, with 3 dp side margins and 2 dp
            // top and bottom margins.
            var backLayoutParam = new LinearLayout.LayoutParams(MultipleScreens.DpToPx(52), MultipleScreens.ActionBarHeight);

            var padding = MultipleScreens.DpToPx(3);

            var paddingTopBottom = MultipleScreens.DpToPx(2);

            backLayoutParam.SetMargins(padding, paddingTopBottom, padding, paddingTopBottom);

            closeButton.LayoutParameters = backLayoutParam;

            closeButton.SetBackgroundResource(Android.Graphics.Color.Transparent);

            closeButton.SetImageResource(Resource.Drawable.arrow_chooser);

            closeButton.SetScaleType(ImageView.ScaleType.CenterInside);

            closeButton.Click += (sender, e) => ClosePanel();

            titleLayout.AddView(closeButton);

            var title = new TextView(Context);

            var layoutParam = new LinearLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);

            layoutParam.Gravity = GravityFlags.CenterVertical;

            title.SetText("Куда поместить накопленное", TextView.BufferType.Normal);

            title.LayoutParameters = layoutParam;

            title.SetTextColor(Resources.GetColor(Resource.Color.title_gray_color));

            title.SetTextSize(ComplexUnitType.Dip, 18);

            title.Typeface = TypeFaces.GetTypeFace(Context, "Roboto-Medium.ttf");

            titleLayout.AddView(title);

            _container = new SelectableItemsContainer(Context);
            _container.LayoutParameters = new LinearLayout.LayoutParams(
                    ViewGroup.LayoutParams.MatchParent,
                    ViewGroup.LayoutParams.WrapContent);

            // The container's selection is raised again through this panel's own event, so
            // subscribers need only the panel.
            _container.CategorySelected += (string categoryUid) => CategorySelected(categoryUid);
            contentHolder.AddView(_container);
            stopwatch.Stop();
            System.Console.WriteLine($"******  ChooseCategoryActivity Initialize MS = {stopwatch.ElapsedMilliseconds} *****");
        }

        public void SetCategory(CategoryType categoryType, string categoryUid = "")
        {
            // The item types are set before SelectCategory runs, so the selection applies to the
            // restricted list. The default empty uid is passed through as it is.
            _container.ItemsType = new CategoryType[] { categoryType };
            _container.SelectCategory(categoryUid);
        }

        public void SetupForSms()
        {
            // Offers Daily, Expenses, Goal and Debt categories together, where SetCategory offers
            // a single type.
            _container.ItemsType = new CategoryType[] {CategoryType.Daily, CategoryType.Expenses, CategoryType.Goal, CategoryType.Debt };
        }

        public void SetupForDebtPayOff()
        {
            // Only Expenses and Goal categories are offered for paying off a debt.
            _container.ItemsType = new CategoryType[] { CategoryType.Expenses, CategoryType.Goal };
        }

        public void ShowTitle() =>
            titleLayout.Visibility = ViewStates.Visible;

        public virtual void Update(int linesCount = 4, bool fromDebtPayoff = false) =>
            _container.Update(linesCount, fromDebtPayoff);

        /// <summary>
        /// Returns the uid the container reports for the item it selected.
        /// </summary>
        public string SelectFirstItem()
        {
            var categoryUid = _container.SelectFirstItem();
            return categoryUid;
        }

    }
}
