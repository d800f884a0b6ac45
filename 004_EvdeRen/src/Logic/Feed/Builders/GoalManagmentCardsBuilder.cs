/*
 * Produces at most one goal-management card, dated 01:00 today, for a feed filtered to exactly one
 * category whose type is Goal. The card carries the current amount and the periodized limit
 * amount, both raw and currency-formatted, plus the category uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Logic.Feed.Cards;
using Logic.Statistics;
using Services.CommonLogic.Common;

namespace Logic.Feed.Builders;

public class GoalManagmentCardsBuilder : IGoalManagmentCardsBuilder{
    private readonly ICategoryService _categoryService;
    private readonly IDateTimeService _dateTimeService;
    private readonly ICurrencyService _currencyService;

    public GoalManagmentCardsBuilder(ICategoryService categoryService, IDateTimeService dateTimeService, ICurrencyService currencyService)
    {
        _categoryService = categoryService;
        _dateTimeService = dateTimeService;
        _currencyService = currencyService;
    }

    public IList<GoalManagementCard> BuildCards(FeedFilter filter, DateInterval forPeriod)
    {
        var cards = new List<GoalManagementCard>();
        var date = GetDate();
        
        // The date must lie in [start, EndDateInclude), so a period ending exactly at today 01:00
        // yields no card.
        if (date<forPeriod.StartDateInclude || date >= forPeriod.EndDateInclude){
            return cards;
        }

        // Zero or several selected categories, including a filter that selects only accounts, give
        // no card.
        if (filter.CategoryUIds.Count() != 1) return cards;

        var category = _categoryService.Get(filter.CategoryUIds.First());

        if(category.CategoryType != CategoryType.Goal) return cards;

        // A goal whose amount is zero gets no card, even when it has a limit.
        if (category.Amount == 0) return cards;

        // Both values are formatted in the category's own currency.
        var amount = _currencyService.FormatMoney(category.Amount, category.CurrencyId);
        var limitAmount = _currencyService.FormatMoney(category.PeriodizedLimitAmount, category.CurrencyId);
        
        var card = new GoalManagementCard(date, category.Amount, category.PeriodizedLimitAmount, amount, limitAmount, category.Uid);

        cards.Add(card);
        return cards;
    }
        
        
    private DateTime GetDate(){
        return _dateTimeService.Now.Date.AddHours(1);
    }
}
