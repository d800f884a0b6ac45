/*
 * Selects how each feed card is drawn. The constructor registers one prototype instance of each of
 * eleven renderer classes through SetPrototypes. GetPrototypeClass maps a card's runtime type to
 * one of those renderer classes. Each class it can return has an instance in the prototype list,
 * so adding a card type means adding a branch and a prototype together.
 */
using System;
using System.Collections.Generic;
using Feed.Renderer;
using Logic.Feed.Cards;
using Feed.Model;
using Feed.Ui.Renderers;
using EvdeRen.Droid.Classes.Feed.Model;
using EvdeRen.Droid.Classes.Feed.Ui.Renderers;

namespace Feed.Adapter
{
	public class FeedRendererBuilder : RendererBuilder<ICard>
	{

		public FeedRendererBuilder()
		{
			List<Renderer<ICard>> prototypes = GetRendererHistoryCardPrototypes();

			SetPrototypes(prototypes);
		}


		/// <summary>
		/// Returns null for any card type not listed here; a null card throws
		/// NullReferenceException at GetType.
		/// </summary>
		protected override Type GetPrototypeClass(ICard content)
		{
			Type renderer = null;

			// Types are compared exactly, so a subclass of a listed model matches no branch and
			// gets null.
			Type modelType = content.GetType();

			if (modelType == typeof(PeriodFeedCardModel))
			{
				renderer = typeof(PeriodFeedCardRenderer);
			}
			else if (modelType == typeof(PeriodCategoryCardModel))
			{
				renderer = typeof(PeriodCategoryCardRenderer);
			}
			else if (modelType == typeof(TransactionCardModel))
			{
				renderer = typeof(TransactionCardRenderer);
			}
			else if (modelType == typeof( TransactionCardSummaryModel))
			{
				renderer = typeof(TransactionCardSummaryRenderer);
			}
			else if (modelType == typeof(HeaderCardModel))
			{
				renderer = typeof(HeaderCardRenderer);
			}
			else if (modelType == typeof(FeedSnippetsCardModel))
			{
				// FeedSnippetsCardModel is drawn by NewsBlockRenderer, even though the names
				// differ.
				renderer = typeof(NewsBlockRenderer);
			}
		    else if (modelType == typeof (BlankBotCardModel))
		    {
                renderer = typeof(BlankCardRenderer);
		    }
            else if (modelType == typeof(GoalManagementCardModel))
		    {
                renderer = typeof(GoalManagementCardRenderer);
		    }
            else if (modelType == typeof(GuideBotCardModel))
            {
                renderer = typeof(GuideBotCardModelRenderer);
            }            
            else if (modelType == typeof(StatisticsCardModel))
            {
                renderer = typeof(StatisticCardRenderer);
            }
            else if (modelType == typeof(RepeatingHelpCardModel))
            {
                renderer = typeof(RepeatingHelpCardRenderer);
            }

			return renderer;
		}

		/// <summary>
		/// Creates exactly one instance of each renderer class named in GetPrototypeClass, in a
		/// fixed order.
		/// </summary>
		List<Renderer<ICard>> GetRendererHistoryCardPrototypes()
		{
			List<Renderer<ICard>> list = new List<Renderer<ICard>>();

			TransactionCardRenderer transaction = new TransactionCardRenderer();
			list.Add(transaction);

			HeaderCardRenderer header = new HeaderCardRenderer();
			list.Add(header);

			TransactionCardSummaryRenderer transactionSummary = new TransactionCardSummaryRenderer();
			list.Add(transactionSummary);

			NewsBlockRenderer feedSnippetsRenderer = new NewsBlockRenderer();
			list.Add(feedSnippetsRenderer);

		    var blankBotRenderer = new BlankCardRenderer();
            list.Add(blankBotRenderer);

            var goalManagementRenderer = new GoalManagementCardRenderer();
            list.Add(goalManagementRenderer);

			PeriodFeedCardRenderer budgetMonthFeedRenderer = new PeriodFeedCardRenderer ();
			list.Add(budgetMonthFeedRenderer);

			PeriodCategoryCardRenderer periodCategoryCardRenderer = new PeriodCategoryCardRenderer ();
			list.Add(periodCategoryCardRenderer);

		    var guideBotCardRenderer = new GuideBotCardModelRenderer();
            list.Add(guideBotCardRenderer);

            var staticticsRenderer = new StatisticCardRenderer();
            list.Add(staticticsRenderer);
            
            var repeatingHelpRenderer = new RepeatingHelpCardRenderer();
            list.Add(repeatingHelpRenderer);

			return list;
		}

	}
}
