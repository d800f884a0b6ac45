/*
 * Builds at most one category-editing card for the feed, dated 01:00 of the current day, and only
 * when that moment falls inside the requested period. The category comes from the filter. A single
 * selected category is used first; otherwise a single selected account uid is looked up through
 * the same category service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic.Categories;
using Evderen.Services.CommonLogic.Common;
using Logic.Feed.Cards;
using Logic.Statistics;
using Services.CommonLogic.Common;

namespace Logic.Feed.Builders
{
    public class CategoryEditingCardsBuilder : ICategoryEditingCardsBuilder{
        private readonly IDateTimeService dateTimeService;
        private readonly ICategoryService categoryService;
        
        public CategoryEditingCardsBuilder(IDateTimeService dateTimeService, ICategoryService categoryService)
        {
            this.dateTimeService = dateTimeService;
            this.categoryService = categoryService;
        }

        public IList<CategoryEditingCard> BuildCards(FeedFilter filter, DateInterval forPeriod)
        {
            var cards = new List<CategoryEditingCard>();
            var date = GetDate();
            
            // The start is inclusive but EndDateInclude works as an exclusive bound, so a card
            // dated exactly at the end is skipped.
            if (date<forPeriod.StartDateInclude || date >= forPeriod.EndDateInclude){
                return cards;
            }
            EvdeRen.Data.Category category;

            if (filter.CategoryUIds.Count() == 1)
            {
                category = categoryService.Get(filter.CategoryUIds.First());
            }
            else
            {
                // With no single category and zero or several accounts, no card is built.
                if (filter.AccountUIds.Count() != 1)
                {
                    return cards;
                }

                category = categoryService.Get(filter.AccountUIds.First());
            }
            
            var card = new CategoryEditingCard(date, category);

            cards.Add(card);
            return cards;
        }
        
        
        
        private DateTime GetDate(){
            return dateTimeService.Now.Date.AddHours(1);
        }
    }
}
