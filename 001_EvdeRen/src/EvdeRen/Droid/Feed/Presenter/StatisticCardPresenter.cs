/*
 * Feeds a statistics card from the statistics controller resolved from the container. Render loads
 * expense statistics only when the controller holds none yet, then converts the current statistics
 * to chart models, timing both steps on the console. Switching the type cancels any reload already
 * running, sets the new type on the controller's options, starts an asynchronous reload and keeps
 * the card in its loading state until that reload finishes. GetStatisticTitle reads the same
 * options type, so it reflects whichever switch ran last.
 */
using EvdeRen.Droid.Presenter;
using EvdeRen.Droid.Statistics.Converter;
using EvdeRen.Logic;
using Logic.Statistics;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Data.Statistics;
using Logic.Extensions;

namespace EvdeRen.Droid.Feed.Presenter
{
    public class StatisticCardPresenter : IStatisticCardPresenter
    {
        private readonly IStatisticToLinearChartModelsConverter statisticToLinearChartModelsConverter;
        private readonly IStatisticsController statisticsController;
        private readonly ICardView cardView;

        /// <summary>
        /// The converter is built here from a resolved color generator. The controller comes from
        /// the container, so this presenter reads whatever current statistics and options that
        /// controller holds.
        /// </summary>
        public StatisticCardPresenter(ICardView cardView)
        {
            this.cardView=cardView;
            statisticToLinearChartModelsConverter = new StatisticToLinearChartModelsConverter(IoCContainer.Container.Resolve<IColorGenerator>());
            statisticsController = IoCContainer.Container.Resolve<IStatisticsController>();
		}

		public void Render()
		{
			// Expenses is set only on this first load. Once statistics exist, the type already
			// chosen on the controller is kept and no reload runs.
			if (statisticsController.CurrentStatistics == null)
			{
				var stopwatch = Stopwatch.StartNew();

				statisticsController.OptionsManager.StatisticType = StatisticType.Expenses;
				statisticsController.ReloadStatistics();
				stopwatch.Stop();
				Console.WriteLine(
					$" ************* StatisticCardRenderer :: statisticController.ReloadStatistic() ms = {stopwatch.ElapsedMilliseconds}");
			}


			var stopwatch2 = Stopwatch.StartNew();

			statisticToLinearChartModelsConverter.Convert(statisticsController.CurrentStatistics);
			stopwatch2.Stop();
			Console.WriteLine(
				$" ************* StatisticCardRenderer :: statisticToLinearChartModelsConverter.Convert ms = {stopwatch2.ElapsedMilliseconds}");

			var allStatisticTypesTitles = new List<string>();
			for (int i = 0; i < 5; i++)
			{
				string allStatisticTypesTitle = ((StatisticType)i).ToDetailedTitle();
				allStatisticTypesTitles.Add(allStatisticTypesTitle);
			}
			allStatisticTypesTitles = allStatisticTypesTitles.Distinct().ToList();
		}


		public async void SwithStatisticType(StatisticType statisticType)
		{
			// Any reload already running is cancelled before the type changes. The new reload is
			// started before ShowLoading, so loading shows while it runs, and the chart is shown
			// only once awaiting it returns.
			statisticsController.CancelReloading();
			statisticsController.OptionsManager.StatisticType = statisticType;
			var task = statisticsController.ReloadStatisticsAsync();

			cardView.ShowLoading();
			await task;
            cardView.ShowStatisticLinearChart();
		}

		public string GetStatisticTitle()
		{
			var title = "";
            // Maps each of the five types to its localized text. IncomesAndExpense and Remainders
            // use texts with other names (IncomesAndExpenses, InStock).
            switch (statisticsController.OptionsManager.StatisticType)
			{
				case StatisticType.IncomesAndExpense:
                    title = Data.Text.Current.IncomesAndExpenses;
					break;
				case StatisticType.Expenses:
                    title = Data.Text.Current.Expenses;
					break;
				case StatisticType.Remainders:
                    title = Data.Text.Current.InStock;
					break;
				case StatisticType.Incomes:
                    title = Data.Text.Current.Incomes;
					break;
				case StatisticType.NetWorth:
                    title = Data.Text.Current.NetWorth;
					break;
				default:
					title = "Trololo i am driver nlo";
					break;
			}

            return title;
		}

        public void SwitchStatisticType(string dialogTag, int position)
        {
        }
    }
}
