/*
 * Feed card model describing one category over a date interval as two titled amounts, each with
 * its own color. Every field except Order stays publicly settable after construction.
 */
using System;
using Feed.Model;
using Evderen.Services.CommonLogic.Common;

namespace Feed.Model
{
    public class PeriodCategoryCardModel : IModelCard
    {
		public DateTime Date { get; set; }
		public EvdeRen.Data.Category Category { get; set; }
		public string FirstTitle { get; set; }
		/// <summary>
		/// The First and Second groups each bundle a title, a decimal amount and a color, and the
		/// constructor fills them side by side.
		/// </summary>
		public decimal FirstAmount { get; set; }
		public EvdeRen.Data.Common.Color FirstColor { get; set; }
		public string SecondTitle { get; set; }
		public decimal SecondAmount { get; set; }
		public EvdeRen.Data.Common.Color SecondColor { get; set; }
        /// <summary>
        /// Period the amounts refer to, kept alongside the single Date.
        /// </summary>
        public DateInterval Interval { get; set; }
		public int Order { get; private set; }
        public PeriodCategoryCardModel(DateTime date, EvdeRen.Data.Category category, string firstTitle, decimal firstAmount, EvdeRen.Data.Common.Color firstColor, string secondTitle, decimal secondAmount,
			EvdeRen.Data.Common.Color secondColor, DateInterval interval, int order)
        {
			Date = date;
			Category = category;
			FirstTitle = firstTitle;
			FirstAmount = firstAmount;
			FirstColor = firstColor;
			SecondTitle = secondTitle;
			SecondAmount = secondAmount;
			SecondColor = secondColor;
            Interval = interval;
			Order = order;
        }
    }
}
