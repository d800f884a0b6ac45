/*
 * Feed card for one goal, holding preformatted amounts and a whole-number progress percentage
 * computed once in the constructor.
 */
using System;

namespace Logic.Feed.Cards
{
	/// <summary>
	/// Goals management card. Represents one goal.
	/// </summary>
	public class GoalManagementCard : ICard
	{
		public DateTime Date { get; set; }

		public string AmountPercent { get; private set; }
		public bool IsFullAmountAccumulated { get; private set; }
		public string GoalUid { get; private set; }
		/// <summary>
		/// For display
		/// </summary>
		public string Amount { get; private set; }
		/// <summary>
		/// For display
		/// </summary>
		public string LimitAmount { get; private set; }

		public GoalManagementCard(DateTime date, decimal amount, decimal limitAmount, string formatedAmount, string formatedLimitAmount, string categoryUid)
		{
			Date = date;

			// A zero limit counts as fully reached (ratio 1), which avoids dividing by zero. For
			// example, 50 of 200 gives 0.25 and shows as 25%, while 250 of 200 shows as 125% with
			// the full flag set. Math.Round on a decimal rounds halves to even, so 12.5% shows as
			// 12%.
			var accumulatedPercent = limitAmount == 0 ? 1 : amount / limitAmount;
			IsFullAmountAccumulated = accumulatedPercent >= 1;
			AmountPercent = string.Format("{0}%", Math.Round(accumulatedPercent*100));

			GoalUid = categoryUid;
			Amount = formatedAmount;
			LimitAmount = formatedLimitAmount;
		}
	}
}
