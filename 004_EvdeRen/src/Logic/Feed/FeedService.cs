/*
 * Builds the list of cards that a feed page shows for one loaded period, and works out which
 * period to load next. GetCards gathers cards from several builders and may add a help card for a
 * day with incomplete transactions. It then expands each day's transaction group into single
 * transaction cards followed by a day summary. GetNextPeriod steps back a month at a time from the
 * current month or the filter's end, trimming the oldest period to the earliest matching
 * transaction date.
 */
using System;
using System.Collections.Generic;
using EvdeRen.Data;
using EvdeRen.Data.Account.Debt;
using EvdeRen.Data.Categories;
using EvdeRen.Data.Transactions;
using EvdeRen.Logic.Categories;
using Evderen.Logic.Transactions.Interfaces;
using Evderen.Services.CommonLogic.Common;
using Services.CommonLogic.Common;
using EvdeRen.Logic.Transactions;
using Logic.Feed.Builders;
using Logic.Feed.Cards;
using Logic.Statistics;
using Evderen.Services.CommonLogic.Enums;
using System.Linq;

namespace Logic.Feed
{
	/*
	 * Service for prepare cards for feed
	 */
	public class FeedService : IFeedService
	{
		public FeedService(ICategoryService categoryService, ITransactionService transactionService,
			ITransactionsCardsBuider transactionsCardsBuider, IFeedSnippetsCardsBuilder feedSnippetsCardsBuilder,
			IStatisticsCardsBuilder statisticsCardsBuilder,
			ICategoryEditingCardsBuilder categoryEditingCardsBuilder,
			IGoalManagmentCardsBuilder goalManagmentCardsBuilder, IDateTimeService dateTimeService)
		{
			this.dateTimeService = dateTimeService;
			this.feedSnippetsCardsBuilder = feedSnippetsCardsBuilder;
			this.transactionsCardsBuider = transactionsCardsBuider;
			this.transactionService = transactionService;
			this.goalManagmentCardsBuilder = goalManagmentCardsBuilder;
			this.statisticsCardsBuilder = statisticsCardsBuilder;
			this.categoryEditingCardsBuilder = categoryEditingCardsBuilder;
		}

		/// <summary>
		/// Cards are added in a fixed order: category editing, goal management, statistics, an
		/// optional help card, transaction groups, then snippets. The result keeps that order and
		/// is not sorted by date here. When forFeed is false, snippet and statistics cards are left
		/// out.
		/// </summary>
		public IList<ICard> GetCards(FeedFilter filter, DateInterval forPeriod, bool forFeed = true)
		{
			var cards = new List<ICard>();

			// Transaction groups are built first but added later, after the help-card check that
			// inspects them.
			var tcards = transactionsCardsBuider.BuildCards(filter, forPeriod);
			var categoryEditingCards = categoryEditingCardsBuilder.BuildCards(filter, forPeriod);
			cards.AddRange(categoryEditingCards);

			var gmcards = goalManagmentCardsBuilder.BuildCards(filter, forPeriod);
			cards.AddRange(gmcards);
			
			IList<FeedSnippetsCard> fscards = new List<FeedSnippetsCard>();
			IList<StatisticsCard> stcards = new List<StatisticsCard>();
			if (forFeed)
			{
				fscards = feedSnippetsCardsBuilder.BuildCards(forPeriod, GetLatestDate(filter));
				stcards = statisticsCardsBuilder.BuildCards(forPeriod, filter.Interval.EndDateExclude);
			}
			cards.AddRange(stcards);

			// Picks the latest group dated today or earlier that has incomplete transactions;
			// groups dated in the future are ignored.
			var todayTCard = tcards.OrderByDescending(t => t.Date).FirstOrDefault(t => t.Date.Date <= dateTimeService.Now.Date && t.HasIncompleteTransactions);
			if (todayTCard != null && todayTCard.HistoryList.Any())
			{
				// The reference moment is 01:00 on today or on the filter's exclusive end day,
				// whichever is earlier. For example, with the filter ending next month and today
				// the 10th, it is the 10th at 01:00. The card is added only when that moment lies
				// inside the loaded period, so it appears on just the page covering it.
				var revisedEndDate = (filter.Interval.EndDateExclude >= dateTimeService.Now.Date
					? dateTimeService.Now.Date
					: filter.Interval.EndDateExclude.Date).AddHours(1);
				if (revisedEndDate >= forPeriod.StartDateInclude && revisedEndDate < forPeriod.EndDateInclude)
				{
					cards.Add(new RepeatingHelpCard { Date = todayTCard.Date.Date });
				}
			}

			cards.AddRange(tcards);
			cards.AddRange(fscards);

			// Prepare final list with TransactionCard and DaySummaryCard
			var finalCards = new List<ICard>();
			foreach (var card in cards)
			{
				var tCard = card as TransactionsCard;
				if (tCard != null)
				{
					// Each group's history list must be non-empty, since the first and last
					// entries are indexed directly.
					var transactionCards = tCard.HistoryList.Select(history => new TransactionCard { Date = tCard.Date, History = history }).ToList();
					transactionCards[0].FirstTransaction = true;
					transactionCards[transactionCards.Count - 1].LastTransaction = true;
					finalCards.AddRange(transactionCards);

					// The summary follows its day's transaction cards and copies the group's
					// change and flags.
					var daySummaryCard = new DaySummaryCard
					{
						Date = card.Date,
						BalanceHidden = tCard.BalanceHidden,
						Change = tCard.Change,
						FormattedChange = tCard.FormattedChange,
						HasIncompleteTransactions = tCard.HasIncompleteTransactions
					};
					finalCards.Add(daySummaryCard);

					// no need to show DaySummaryCard when all transactions deleted (should have 0 transaction)
					if (transactionCards.Count(c => !c.History.Transaction.Deleted) == 0)
					{
						finalCards.Remove(daySummaryCard);
					}
				}
				else
				{
					finalCards.Add(card);
				}
			}

			return finalCards;
		}

		public DateTime GetEarliestDate(FeedFilter filter)
		{
			// A result of MinValue means no matching transaction, so the filter's start is used
			// instead.
			var date = transactionService.GetEarliestTransactionDate(filter.CategoryUIds, filter.TagNames, filter.Interval);
			if(date == DateTime.MinValue)
			{
				date = filter.Interval.StartDateInclude;
			}
			return date;
		}

		public DateTime GetLatestDate(FeedFilter filter)
		{
			// When no transaction is found the result becomes DateTime.MaxValue, which GetCards
			// passes to the snippet builder as the latest date.
			var date = transactionService.GetLatestTransactionDateNotInTheFuture(filter.CategoryUIds, filter.TagNames, filter.Interval);
			if(date == DateTime.MinValue)
			{
				date = DateTime.MaxValue;
			}
			return date;
		}

		/// <summary>
		/// On the first call (null), the period starts on the first of the current month when the
		/// filter reaches past today, and otherwise on the first of the filter's end month; either
		/// way it ends at the filter's end. Later calls return the month before the previous start.
		/// For example, a period starting 1 March gives 1 February to 1 March, with both ends
		/// inclusive, so the boundary day falls in both periods.
		/// </summary>
		public DateInterval? GetNextPeriod(FeedFilter filter, DateInterval? lastLoadedPeriod)
		{
			if (lastLoadedPeriod == null)
			{
				// check - does in our filter interval we have current ?
				if (filter.Interval.EndDateInclude > dateTimeService.Now.Date)
				{
					var start = new DateTime(dateTimeService.Now.Year, dateTimeService.Now.Month, 1);
					lastLoadedPeriod = DateInterval.Create(start, true, filter.Interval.EndDateInclude, true);
				}
				else
				{
					var start = new DateTime(filter.Interval.EndDateInclude.Year, filter.Interval.EndDateInclude.Month, 1);
					lastLoadedPeriod = DateInterval.Create(start, true, filter.Interval.EndDateInclude, true);
				}
			}
			else
			{
				lastLoadedPeriod = DateInterval.Create(lastLoadedPeriod.Value.StartDateInclude.AddMonths(-1), true, lastLoadedPeriod.Value.StartDateInclude, true);
			}

			var earliestDateTime = GetEarliestDate(filter);
			// When the period straddles the earliest transaction, its start is raised to that
			// date. A period lying wholly before it is still returned unchanged, and the result is
			// never null.
			if (lastLoadedPeriod.Value.StartDateInclude < earliestDateTime)
			{
				if (lastLoadedPeriod.Value.EndDateInclude > earliestDateTime)
				{
					lastLoadedPeriod = DateInterval.Create(earliestDateTime, true, lastLoadedPeriod.Value.EndDateInclude, true);
				}
			}

			return lastLoadedPeriod;
		}

		private readonly ITransactionsCardsBuider transactionsCardsBuider;
		private readonly ITransactionService transactionService;
		private readonly IFeedSnippetsCardsBuilder feedSnippetsCardsBuilder;
		private readonly IGoalManagmentCardsBuilder goalManagmentCardsBuilder;
		private readonly ICategoryEditingCardsBuilder categoryEditingCardsBuilder;
		private readonly IStatisticsCardsBuilder statisticsCardsBuilder;
		private readonly IDateTimeService dateTimeService;
	}
}
