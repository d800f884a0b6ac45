/*
 * Mapper contract: Setup with a Context and a feed flag, then Transform overloads that turn each
 * card type into its model, chosen by argument type at compile time. ProcessCards combines cards
 * with date headers into a list of IModelCard results.
 */
namespace Feed.Mapper
{
    using System;
    using System.Collections.Generic;
    using Android.Content;
    using EvdeRen.Data.Feed;
    using EvdeRen.Droid.Classes.Feed.Model;
    using Logic.Feed.Cards;
    using Model;

    public interface IFeedDataMapper
    {
        void Setup(Context context, bool isForFeed);

        TransactionCardModel Transform(TransactionCard transactionCard);

        FeedSnippetsCardModel Transform(FeedSnippetsCard feedSnippetsCard);

        FeedSnippetModel Transform(DateTime date, FeedSnippet feedSnippet);

        GoalManagementCardModel Transform(GoalManagementCard goalManagementCard);

        StatisticsCardModel Transform(StatisticsCard statisticCard);

        List<IModelCard> ProcessCards(ICollection<ICard> cards, ICollection<DateTime> headers);

        RepeatingHelpCardModel Transform(RepeatingHelpCard repeatingHelpCard);
    }
}
