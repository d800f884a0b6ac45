/*
 * Renders the period summary card: three rows (balance, budget, expenses), each with two formatted
 * amounts, two lowercase legends, a mini chart and matching legend circles, under a title naming
 * the current budgeting period. All three rows reuse one row layout, so their children share ids
 * and are looked up inside each row in Inflate rather than injected. Render fills fonts, colours,
 * text, charts, circles and buttons in a fixed order, and the colour fields loaded by SetupColors
 * are read later by the charts and circles. Balance and expenses row titles open help alerts, and
 * the expenses row opens the statistics history screen.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Lilarcor.Cheeseknife;
using EvdeRen.Droid;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Common;
using Feed.Model;
using Feed.Renderer;
using Feed.Ui.Views;
using Java.Lang;
using Logic.Feed;
using Logic.Feed.Cards;
using AndroidColor = Android.Graphics.Color;
using Exception = System.Exception;

namespace Feed.Ui.Renderers
{
    public class PeriodFeedCardRenderer : Renderer<ICard>
    {
        /// <summary>
        /// Row containers are the only views injected directly, because the children inside them
        /// repeat the same ids from row to row.
        /// </summary>
        [InjectView(Resource.Id.balance_row)]
        private View balanceRow;

        [InjectView(Resource.Id.budget_row)]
        private View budgetRow;

        [InjectView(Resource.Id.expenses_row)]
        private View expensesRow;

        [InjectView(Resource.Id.title_tv)]
        private TextView title;

        /// <summary>
        /// Assigned by hand in Inflate from the matching row; each name pairs with the model
        /// property it shows in SetupAmounts.
        /// </summary>
        private TextView currentBalanceText;
        private TextView forecastedExepnsesText;
        private TextView incomeBudgetText;
        private TextView totalExpensesBudgetText;
        private TextView currentSpendingsText;
        private TextView restExpenseBudgetText;
        private TextView currentBalanceLegend;
        private TextView forecastedExepnsesLegend;
        private TextView incomeBudgetLegend;
        private TextView totalExpensesBudgetLegend;
        private TextView currentSpendingsLegend;
        private TextView restExpenseBudgetLegend;
        private FeedPeriodGraphic budgetGraphic;
        private FeedPeriodGraphic balanceGraphic;
        private FeedPeriodGraphic expensesGraphic;
        private FrameLayout budgetGoBtn;
        private FrameLayout balanceGoBtn;
        private FrameLayout expensesGoBtn;
        private FrameLayout budgetInfoBtn;
        private FrameLayout balanceInfoBtn;
        private FrameLayout expensesInfoBtn;
        private LinearLayout balanceFirstColumn;
        private LinearLayout expensesFirstColumn;
        /// <summary>
        /// Set on every Render by SetupColors: blue marks the balance row, pink the budget row and
        /// purple the expenses row, with the light variant for each row's second value.
        /// </summary>
        private Color blueColor;
        private Color blueLightColor;
        private Color pinkColor;
        private Color pinkLightColor;
        private Color purpleColor;
        private Color purpleLightColor;

        /// <summary>
        /// Resolved once from the container; the period and settings services are used only to
        /// build the title.
        /// </summary>
        private ICurrencyService currencyService;
        private IBudgetingPeriodService budgetingPeriodService;
        private ISettingsService settingsService;

        /// <summary>
        /// Constructor the Xamarin runtime uses when wrapping an existing Java peer; chaining to
        /// the default one resolves the services on that path too.
        /// </summary>
        public PeriodFeedCardRenderer(IntPtr ptr, JniHandleOwnership jni) : this()
        {
        }

        public PeriodFeedCardRenderer()
        {
            ResolveDependencies();
        }

        private void ResolveDependencies()
        {
            this.currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            this.budgetingPeriodService = IoCContainer.Container.Resolve<IBudgetingPeriodService>();
            this.settingsService = IoCContainer.Container.Resolve<ISettingsService>();
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.layout_card_dashboard_period, parent, false);
            // Fills the four injected fields; every FindViewById below reads from those row views,
            // so this must come first.
            Cheeseknife.Inject(this, rootView);

            #region Init fields

            // Each row holds its own amount_1_tv and amount_2_tv, so searching within a row
            // returns that row's copy instead of the first match in the whole card.
            this.currentBalanceText = this.balanceRow.FindViewById<TextView>(Resource.Id.amount_1_tv);
            this.forecastedExepnsesText = this.balanceRow.FindViewById<TextView>(Resource.Id.amount_2_tv);

            this.incomeBudgetText = this.budgetRow.FindViewById<TextView>(Resource.Id.amount_1_tv);
            this.totalExpensesBudgetText = this.budgetRow.FindViewById<TextView>(Resource.Id.amount_2_tv);

            this.currentSpendingsText = this.expensesRow.FindViewById<TextView>(Resource.Id.amount_1_tv);
            this.restExpenseBudgetText = this.expensesRow.FindViewById<TextView>(Resource.Id.amount_2_tv);


            this.currentBalanceLegend = this.balanceRow.FindViewById<TextView>(Resource.Id.legend_1_tv);
            this.forecastedExepnsesLegend = this.balanceRow.FindViewById<TextView>(Resource.Id.legend_2_tv);

            this.incomeBudgetLegend = this.budgetRow.FindViewById<TextView>(Resource.Id.legend_1_tv);
            this.totalExpensesBudgetLegend = this.budgetRow.FindViewById<TextView>(Resource.Id.legend_2_tv);

            this.currentSpendingsLegend = this.expensesRow.FindViewById<TextView>(Resource.Id.legend_1_tv);
            this.restExpenseBudgetLegend = this.expensesRow.FindViewById<TextView>(Resource.Id.legend_2_tv);


            // Each row has its own chart under the same id, one per pair of amounts.
            this.balanceGraphic = this.balanceRow.FindViewById<FeedPeriodGraphic>(Resource.Id.mini_chart_view);
            this.budgetGraphic = this.budgetRow.FindViewById<FeedPeriodGraphic>(Resource.Id.mini_chart_view);
            this.expensesGraphic = this.expensesRow.FindViewById<FeedPeriodGraphic>(Resource.Id.mini_chart_view);

            this.balanceGoBtn = this.balanceRow.FindViewById<FrameLayout>(Resource.Id.go_btn);
            this.budgetGoBtn = this.budgetRow.FindViewById<FrameLayout>(Resource.Id.go_btn);
            this.expensesGoBtn = this.expensesRow.FindViewById<FrameLayout>(Resource.Id.go_btn);

            this.balanceFirstColumn = this.balanceRow.FindViewById<LinearLayout>(Resource.Id.row_first_column);
            this.expensesFirstColumn = this.expensesRow.FindViewById<LinearLayout>(Resource.Id.row_first_column);

            // The edit_image slot in each row acts as that row's info button.
            this.budgetInfoBtn = this.budgetRow.FindViewById<FrameLayout>(Resource.Id.edit_image);
            this.balanceInfoBtn = this.balanceRow.FindViewById<FrameLayout>(Resource.Id.edit_image);
            this.expensesInfoBtn = this.expensesRow.FindViewById<FrameLayout>(Resource.Id.edit_image);

            #endregion

            return rootView;
        }

        protected override void HookListeners(View rootView)
        {
        }

        protected override void SetUpView(View rootView)
        {
        }

        public override void Render()
        {
            // SetupColors must precede SetupMiniGraphics and SetupLegendCircles, which read the
            // colour fields it sets; moving it later would pass unset colour values on the first
            // Render.
            SetupTypeface();
            SetupColors();
            SetupText();
            SetupMiniGraphics();
            SetupLegendCircles();
            SetupGoBtn();
            SetupInfoButtons();
        }

        private PeriodFeedCardModel GetCard()
        {
            var card = GetContent() as PeriodFeedCardModel;

            if (card == null)
            {
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException(
                    $"PeriodFeedCardRenderer can't render instances of {GetContent().GetType()}");
            }

            return card;
        }

        private void SetupTypeface()
        {
            // Amount texts get the medium font and legend texts the regular one; all six views of
            // each group share one Typeface object.
            Typeface font1 = TypeFaces.GetTypeFace(GetContext(), "Roboto-Medium.ttf");
            Typeface font2 = TypeFaces.GetTypeFace(GetContext(), "Roboto-Regular.ttf");

            this.currentBalanceText.Typeface = this.forecastedExepnsesText.Typeface =
                this.incomeBudgetText.Typeface = this.totalExpensesBudgetText.Typeface =
                this.currentSpendingsText.Typeface = this.restExpenseBudgetText.Typeface = font1;

            this.currentBalanceLegend.Typeface = this.forecastedExepnsesLegend.Typeface =
                this.incomeBudgetLegend.Typeface = this.totalExpensesBudgetLegend.Typeface =
                this.currentSpendingsLegend.Typeface = this.restExpenseBudgetLegend.Typeface = font2;
        }

        private void SetupColors()
        {
            // Colours are read from the context's resources by id on each Render rather than
            // stored once at construction.
            this.blueColor = GetResources().GetColor(Resource.Color.blue_color);
            this.blueLightColor = GetResources().GetColor(Resource.Color.blue_color_light);
            this.pinkColor = GetResources().GetColor(Resource.Color.pink_color);
            this.pinkLightColor = GetResources().GetColor(Resource.Color.pink_color_light);
            this.purpleColor = GetResources().GetColor(Resource.Color.purple_color);
            this.purpleLightColor = GetResources().GetColor(Resource.Color.purple_color_light);
        }

        private void SetupText()
        {
            SetupHints();
            SetupAmounts();
        }

        private void SetupAmounts()
        {
            // GetCard throws here if the content is not a PeriodFeedCardModel; the hints set just
            // before do not read the card.
            PeriodFeedCardModel card = GetCard();

            this.currentBalanceText.Text = this.currencyService.FormatMoney(card.CurrentBalance);
            this.forecastedExepnsesText.Text = this.currencyService.FormatMoney(card.ForecastedExpenses);
            this.incomeBudgetText.Text = this.currencyService.FormatMoney(card.IncomeBudget);
            this.totalExpensesBudgetText.Text = this.currencyService.FormatMoney(card.TotalExpensesBudget);
            this.currentSpendingsText.Text = this.currencyService.FormatMoney(card.CurrentSpendings);
            this.restExpenseBudgetText.Text = this.currencyService.FormatMoney(card.RestExpenseBudget);
        }

        private void SetupHints()
        {
            // Asks for the current period from the user's duration and start settings, then
            // replaces both end bounds with the current moment, so the title spans the period
            // start up to now rather than to the period's end.
            DateInterval period = this.budgetingPeriodService.GetCurrentPeriod(
                this.settingsService.DurationOfPeriod,
                this.settingsService.PeriodStartsAt);
            period.EndDateInclude = DateTime.Now;
            period.EndDateExclude = DateTime.Now;

            // The label and both dates are interpolated with their default string formatting, and
            // the whole line is then upper-cased.
            this.title.Text =
                $"{EvdeRen.Data.Text.Current.Period} {period.StartDateInclude} {period.EndDateInclude}".ToUpper();

            // Legends come from the current localized text set and are lower-cased, whatever the
            // source casing.
            this.currentBalanceLegend.Text = EvdeRen.Data.Text.Current.Available.ToLower();
            this.forecastedExepnsesLegend.Text = EvdeRen.Data.Text.Current.ForecastedExpenses.ToLower();

            this.incomeBudgetLegend.Text = EvdeRen.Data.Text.Current.IncomeBudget.ToLower();
            this.totalExpensesBudgetLegend.Text = EvdeRen.Data.Text.Current.ExpensesBudget.ToLower();

            this.currentSpendingsLegend.Text = EvdeRen.Data.Text.Current.Spent.ToLower();
            this.restExpenseBudgetLegend.Text = EvdeRen.Data.Text.Current.PlannedExpensesLbl.ToLower();
        }

        private void SetupMiniGraphics()
        {
            PeriodFeedCardModel card = GetCard();

            // Each chart gets its row's two values and a strong/light colour pair; only the
            // expenses chart turns on the purple style, while the other two leave that parameter
            // at its default.
            this.balanceGraphic.SetValues(
                card.CurrentBalance,
                card.ForecastedExpenses,
                this.blueColor,
                this.blueLightColor);

            this.budgetGraphic.SetValues(
                card.IncomeBudget,
                card.TotalExpensesBudget,
                this.pinkColor,
                this.pinkLightColor);

            this.expensesGraphic.SetValues(
                card.CurrentSpendings,
                card.RestExpenseBudget,
                this.purpleColor,
                this.purpleLightColor,
                isPurple: true);
        }

        private void SetupLegendCircles()
        {
            // Circles are looked up on each Render rather than stored, again scoped to each row
            // because all three rows share the circle ids.
            var budgetFirstCircle = budgetRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_1);
            var budgetSecondCircle = budgetRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_2);

            var balanceFirstCircle = balanceRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_1);
            var balanceSecondCircle = balanceRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_2);

            var expensesFirstCircle = expensesRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_1);
            var expensesSecondCircle = expensesRow.FindViewById<FeedPeriodCircle>(Resource.Id.legend_circle_2);


            // Circle colours mirror the chart colours above, so each legend dot matches the value
            // it labels.
            balanceFirstCircle.SetColor(this.blueColor);
            balanceSecondCircle.SetColor(this.blueLightColor);

            budgetFirstCircle.SetColor(this.pinkColor);
            budgetSecondCircle.SetColor(this.pinkLightColor);

            expensesFirstCircle.SetColor(this.purpleColor);
            expensesSecondCircle.SetColor(this.purpleLightColor);
        }

        private void SetupGoBtn()
        {
            // Only the expenses row shows a go button; Gone also removes the other two from
            // layout.
            this.balanceGoBtn.Visibility = ViewStates.Gone;
            this.budgetGoBtn.Visibility = ViewStates.Gone;
            this.expensesGoBtn.Visibility = ViewStates.Visible;

            if (!this.balanceFirstColumn.HasOnClickListeners)
            {
                // The HasOnClickListeners checks keep repeated Render calls from adding a further
                // handler each time.
                this.balanceFirstColumn.Click += (object sender, EventArgs e) => {};
            }

            if (!this.expensesFirstColumn.HasOnClickListeners)
            {
                this.expensesFirstColumn.Click += (object sender, EventArgs e) =>
                {
                    // Tapping the expenses row's first column opens the statistics history screen.
                    GetContext().StartActivity(typeof(StatisticsHistoryActivity));
                };
            }
        }

        private void SetupInfoButtons()
        {
            this.balanceInfoBtn.Visibility = ViewStates.Visible;
            // Invisible, unlike Gone, keeps the budget row's info slot taking up space while
            // hiding it.
            this.budgetInfoBtn.Visibility = ViewStates.Invisible;
            this.expensesInfoBtn.Visibility = ViewStates.Visible;

            // The whole row title, not the info button itself, receives the tap that opens the
            // help alert.
            var balanceTitle = balanceRow.FindViewById<LinearLayout>(Resource.Id.row_title);
            var expensesTitle = expensesRow.FindViewById<LinearLayout>(Resource.Id.row_title);

            if (!balanceTitle.HasOnClickListeners)
            {
                balanceTitle.Click += OnBalanceInfoBtnClick;
            }

            if (!expensesTitle.HasOnClickListeners)
            {
                expensesTitle.Click += OnExpensesInfoBtnClick;
            }
        }

        private void OnBalanceInfoBtnClick(object sender, EventArgs e)
        {
            // The context is cast to AppCompatActivity for the dialog helper; the message is the
            // forecasted-expenses help text and the title the generic help label.
            DialogHelper.ShowOkAlert(
                GetContext() as AndroidX.AppCompat.App.AppCompatActivity,
                EvdeRen.Data.Text.Current.ForecastedExpensesHelp,
                EvdeRen.Data.Text.Current.Help);
        }

        private void OnExpensesInfoBtnClick(object sender, EventArgs e)
        {
            // Same alert as the balance row, but with the expense-budget help text as the message.
            DialogHelper.ShowOkAlert(
                GetContext() as AndroidX.AppCompat.App.AppCompatActivity,
                EvdeRen.Data.Text.Current.ExpenseBudgetHelp,
                EvdeRen.Data.Text.Current.Help);
        }

    }
}
