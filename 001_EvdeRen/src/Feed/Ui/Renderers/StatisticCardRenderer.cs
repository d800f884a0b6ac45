/*
 * Shows a statistics card: a row of picker buttons labelled from the presenter and the statistics
 * options, and a linear chart whose content is driven by a StatisticCardPresenter. The renderer
 * doubles as the presenter's ICardView; the presenter is built in the constructor with this
 * renderer and calls back into the view methods below. Render checks the card type, writes the
 * button texts and chart-type icon, then hands off to the presenter.
 */
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using EvdeRen.Droid;
using EvdeRen.Droid.Feed.Presenter;
using EvdeRen.Droid.Presenter;
using EvdeRen.Logic;
using Com.Lilarcor.Cheeseknife;
using Data.Statistics;
using Feed.Model;
using Feed.Renderer;
using Logic.Feed;
using Logic.Feed.Cards;
using Logic.Statistics;
using Exception = System.Exception;
using static Android.Views.ViewGroup;
using EvdeRen.Droid.Statistics.Chart;
using EvdeRen.Droid.Widget;


namespace Feed.Ui.Renderers
{
    public class StatisticCardRenderer : Renderer<ICard>, ICardView
    {
        [InjectView(Resource.Id.statistic_pickers_statistic)]
        private Button statisticTypeBtn;

        [InjectView(Resource.Id.statistic_chart_type)] 
        private Button chartTypeBtn;

        [InjectView(Resource.Id.statistic_linear_chart_view)] 
        private LinearChartView linearChartView;

        [InjectView(Resource.Id.statistic_pickers_category_or_tag)]
        private Button pickerCategoryTagsBtn;

        [InjectView(Resource.Id.statistic_pickers_percent)]
        private Button pickerPercentBtn;

        [InjectView(Resource.Id.statistic_pickers_period)]
        private Button pickerPeriodBtn;


        /// <summary>
        /// Created once per renderer and bound to it; it supplies the statistic title and does the
        /// chart rendering.
        /// </summary>
        private StatisticCardPresenter presenter;
        private Type cardType;
        /// <summary>
        /// Resolved from the container; its options manager decides which chart-type icon is shown.
        /// </summary>
        private IStatisticsController statisticController;

        /// <summary>
        /// Constructor the Xamarin runtime uses when wrapping an existing Java peer; chaining to
        /// the default one builds the presenter on that path too.
        /// </summary>
        public StatisticCardRenderer(IntPtr ptr, JniHandleOwnership jni) : this()
        {
        }

        public StatisticCardRenderer()
        {
            this.cardType = typeof(StatisticsCard);
            this.presenter = new StatisticCardPresenter(this);
            this.statisticController = IoCContainer.Container.Resolve<IStatisticsController>();
        }

        protected override View Inflate(LayoutInflater layoutInflater, ViewGroup parent)
        {
            View rootView = layoutInflater.Inflate(Resource.Layout.layout_card_statistic, parent, false);
            // Fills the [InjectView] fields from rootView; SetupText and the presenter callbacks
            // rely on them.
            Cheeseknife.Inject(this, rootView);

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
            // The result is unused; the call only throws if the content is not a
            // StatisticsCardModel, before any view changes.
            var card = GetCard();
            SetupText();
            presenter.Render();
        }

        private void SetupText()
        {
            statisticTypeBtn.Text = presenter.GetStatisticTitle();

            // A Bar chart type selects the bar selector drawable, and every other chart type falls
            // back to the pie selector.
            chartTypeBtn.SetBackgroundResource(statisticController.OptionsManager.ChartType == ChartType.Bar
                ? Resource.Drawable.top_bar_chart_selector
                : Resource.Drawable.top_pie_chart_selector);

            // The category/tag picker is hidden, and the other two pickers get fixed localized
            // labels.
            pickerCategoryTagsBtn.Visibility = ViewStates.Gone;
            pickerPercentBtn.Text = EvdeRen.Data.Text.Current.Budget;
            pickerPeriodBtn.Text = EvdeRen.Data.Text.Current.YourPeriod;
        }

        private StatisticsCardModel GetCard()
        {
            var card = GetContent() as StatisticsCardModel;

            if (card == null)
            {
                var name = GetContent().GetType();
                throw new global::Ui.Renderes.Exceptions.RendererContentTypeMismatchException($"StatisticCardRenderer render can't render instances of {name}");
            }

            return card;
        }

        private void ShowPickerDialog(string[] items)
        {
        }

        #region View Presenter

        public void ShowLoading()
        {
        }

        public void ShowStatisticLinearChart()
        {
        }

        public void ShowStatisticTypePickerDialog(string[] items)
        {
            // Single-choice list with the first item preselected and empty title and button texts;
            // the cast yields null if the context is not an AppCompatActivity.
            DialogHelper.ShowOptionDialog(GetContext() as AndroidX.AppCompat.App.AppCompatActivity,
                string.Empty,
                items,
                0,
                DialogTypeEnum.SingleChoice,
                string.Empty,
                string.Empty,
                (tag, position) =>
                {
                    System.Console.WriteLine($"StatisticCardRenderer s = {tag}, pos = {position}");
                    // position indexes the same items array shown in the dialog, so the chosen
                    // label directly replaces the button text.
                    statisticTypeBtn.Text = items[position];
                },
                string.Empty);

        }
        #endregion
    }
}
