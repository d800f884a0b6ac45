/*
 * Drives the main-screen top bar: it inflates the layout, labels and styles the balance, expenses
 * and planned fields, and exposes the drawer and expand buttons as events. Budget figures are
 * fetched on a thread-pool thread through the budget controller, then marshalled back to the
 * activity's UI thread for formatting, so the hosting context must be an AppCompatActivity.
 * Tapping the bar itself clears the feed notification count and opens the feed screen. The news
 * and chat badges change only when their update methods are called from outside.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;
using Android.Widget;
using Evderen.Services.CommonLogic.Budgeting;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using EvdeRen.Droid.MainScreen;
using static Android.Views.View;
using System.Threading;
using Math = System.Math;
using Logic.HalloweenSale;
using Text = EvdeRen.Data.Text;

namespace EvdeRen.Droid
{
    public class MainScreenToolBarView : FrameLayout
    {
        public event Action DrawerBtnClick = () => { };
        public event Action<object> ExpandBtnClick = (b) => { };

        private ICurrencyService _currencyService;
        private ISettingsService _settingsService;

        private TextView _balanceValue;
        private TextView _expenseValue;
        private TextView _planValue;

        Context _context;
        BaseIndicatorView _newsIndicatorView;
        BaseIndicatorView _chatIndicatorView;

        public MainScreenToolBarView(Context context) : base(context)
        {
            Initialize(context);
        }

        public MainScreenToolBarView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize(context);
        }

        public MainScreenToolBarView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize(context);
        }

        void Initialize(Context context)
        {
            _context = context;
            var view = (context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater).Inflate(Resource.Layout.IncomeExpenseToolBarView, this);

            _currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            _settingsService = IoCContainer.Container.Resolve<ISettingsService>();

            // Makes the whole frame clickable, so taps outside the child buttons reach
            // OnToolBarClicked.
            this.Clickable = true;
            this.Click += OnToolBarClicked;

            _newsIndicatorView = FindViewById<BaseIndicatorView>(Resource.Id.news_indicator);
            _chatIndicatorView = FindViewById<BaseIndicatorView>(Resource.Id.chat_indicator);

            var drawerBtn = FindViewById<ImageButton>(Resource.Id.drawer_view_btn);
            var expandBtn = FindViewById<ImageButton>(Resource.Id.toggle_income_event_btn);

            // The Halloween views are shown or hidden once, at construction; later changes in the
            // sale manager are not picked up here.
            SetupHalloweenDesign();

            // Sets the icon from the stored setting before the first tap, so it matches that
            // setting from the start.
            UpdateExpandBtnIcon(expandBtn);
            drawerBtn.Click += (sender, e) => DrawerBtnClick();
            // The subscriber runs first and the icon is read afterwards, so the icon reflects
            // whatever the subscriber left in the IncomePanelMinimized setting.
            expandBtn.Click += (sender, e) =>
            {
                ExpandBtnClick(sender);
                UpdateExpandBtnIcon(expandBtn);
            };

            var balanceText = FindViewById<TextView>(Resource.Id.budget_text);
            var expenseText = FindViewById<TextView>(Resource.Id.expenses_text);
            var plannedText = FindViewById<TextView>(Resource.Id.plan_text);
            balanceText.Text = Text.Current.BalanceLbl;
            expenseText.Text = Text.Current.Expenses;
            plannedText.Text = Text.Current.PlannedExpensesLbl;

            var regularTypeFace = TypeFaces.GetTypeFace(_context, "Roboto-Regular.ttf");
            var mediumTypeFace = TypeFaces.GetTypeFace(_context, "Roboto-Medium.ttf");
            expenseText.Typeface = plannedText.Typeface = balanceText.Typeface = regularTypeFace;

            _balanceValue = FindViewById<TextView>(Resource.Id.budget_value);
            _expenseValue = FindViewById<TextView>(Resource.Id.expenses_value);
            _planValue = FindViewById<TextView>(Resource.Id.plan_value);

            _balanceValue.Typeface = _expenseValue.Typeface = _planValue.Typeface = mediumTypeFace;

            // Starts the first asynchronous budget load; the value fields keep their layout
            // defaults until it returns.
            UpdateBudget();
        }

        public void UpdateChatIndicator(int count)
        {
            // A count of zero or less hides the badge, but the count is still passed on.
            _chatIndicatorView.Visibility = count > 0 ? ViewStates.Visible : ViewStates.Gone;
            _chatIndicatorView.SetNotificationsCount(count);
        }

        void SetupHalloweenDesign()
        {
            var flagView = FindViewById<ImageView>(Resource.Id.halloween_flag_view);
            var haveIView = FindViewById<ImageView>(Resource.Id.halloween_have_i);

            var halloweenSaleManager = IoCContainer.Container.Resolve<IHalloweenSaleManager>();

            flagView.Visibility = haveIView.Visibility =
                halloweenSaleManager.InterfaceAvailable ? ViewStates.Visible : ViewStates.Gone;
        }

        /// <summary>
        /// Runs GetCurrentBudget off the UI thread, then hands the result to the overload below,
        /// which posts it back to the UI thread; repeated calls queue independent loads whose
        /// results are applied in the order they finish.
        /// </summary>
        public void UpdateBudget()
        {
            ThreadPool.QueueUserWorkItem(obj =>
            {
                var budget = IoCContainer.Container.Resolve<IBudgetController>().GetCurrentBudget();
                UpdateBudget(budget);
            });
        }

        /// <summary>
        /// Can be called from any thread with a budget already in hand; the context must be an
        /// AppCompatActivity, since the as-cast otherwise yields null.
        /// </summary>
        public void UpdateBudget(BudgetData budget)
        {
            (_context as AndroidX.AppCompat.App.AppCompatActivity).RunOnUiThread(() => OnCurrentBudgetRecieved(budget));
        }

        public void UpdateIndicatorCount()
        {
            _newsIndicatorView.SetNotificationsCount(_settingsService.FeedNotificationsCount);
        }

        void OnToolBarClicked(object sender, EventArgs e)
        {
            // Clears the stored feed count before navigating; the news badge keeps its old number
            // until UpdateIndicatorCount is called.
            _settingsService.FeedNotificationsCount = 0;
            Context.StartActivity(typeof(FeedActivity));
            (Context as AndroidX.AppCompat.App.AppCompatActivity).OverridePendingTransition(Resource.Animation.slide_in_right, Resource.Animation.slide_back_out_right);
        }

        #region event listener

        void OnCurrentBudgetRecieved(BudgetData budget)
        {
            // Math.Round defaults to rounding midpoints to the even neighbour, so 12.5 shows as 12
            // and 13.5 as 14, before FormatMoney formats the value with a null second argument.
            _balanceValue.Text = _currencyService.FormatMoney(Math.Round(budget.CurrentBalance), null);
            _expenseValue.Text = _currencyService.FormatMoney(Math.Round(budget.CurrentSpendings), null);
            _planValue.Text = _currencyService.FormatMoney(Math.Round(budget.RestExpenseBudget), null);
        }

        void UpdateExpandBtnIcon(ImageButton expandBtn)
        {
            // Up arrow while the income panel is minimized, down arrow while it is shown.
            if (IoCContainer.Container.Resolve<ISettingsService>().IncomePanelMinimized)
            {
                expandBtn.SetImageResource(Resource.Drawable.ic_btn_income_expand_up);
            }
            else
            {
                expandBtn.SetImageResource(Resource.Drawable.ic_btn_income_expand_down);
            }
        }

        #endregion
    }
}
