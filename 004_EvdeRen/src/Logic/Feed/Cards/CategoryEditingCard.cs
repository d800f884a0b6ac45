/*
 * Feed card carrying a category and the date it sits under; the category is fixed at construction.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Categories;

namespace Logic.Feed.Cards
{
	public class CategoryEditingCard : ICard
	{
		public DateTime Date { get; set; }

		public Category Category { get; private set; }

		public CategoryEditingCard(DateTime date, Category category)
		{
			Date = date;
			Category = category;
		}
	}
}
