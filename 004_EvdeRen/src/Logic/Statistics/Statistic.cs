/*
 * Summarizes one series of amounts under a uid, name and color index. The constructor computes
 * maximum, minimum, rounded average and total once, so later changes to the source sequence do not
 * update them.
 */
using System.Collections.Generic;
using System.Linq;

namespace Logic.Statistics
{
	public class Statistic
	{
	    public string Uid { get; private set; }

		public string Name { get; private set; }

	    public int ColorIndex { get; private set; }

	    public bool ExceptFromBalance { get; private set; }

		public IEnumerable<StatisticValue> Values { get; private set; }

		public decimal Max { get; private set; }

		public decimal Min { get; private set; }

		public decimal Avg { get; private set; }

		public decimal Total { get; private set; }

	    public decimal? CategoryBudget { get; private set; }

	    public bool IsEmpty { get; private set; }

		public Statistic(string uid, string name, int colorIndex, IEnumerable<StatisticValue> values, decimal? categoryBudget = null, bool exceptFromBalance = false)
		{
		    this.Uid = uid;
			this.Name = name;
			this.Values = values;
		    this.ColorIndex = colorIndex;
		    this.CategoryBudget = categoryBudget;
            this.ExceptFromBalance = exceptFromBalance;

			// Stays true when Values is empty; in that case Max, Min, Avg and Total all keep their
			// default of zero.
			IsEmpty = true;
			CalculateAdditionalValues();
		}

		private void CalculateAdditionalValues()
		{
		    if (Values.Any())
		    {
		        Max = Values.Max(value => value.Amount);
		        Min = Values.Min(value => value.Amount);
		        // decimal.Round uses banker's rounding by default. Amounts 10 and 15 average to
		        // 12.5, which rounds to 12.
		        Avg = decimal.Round(Values.Average(value => value.Amount));
		        Total = Values.Sum(value => value.Amount);
		        // Only a maximum of exactly zero counts as empty. For amounts -5 and 0, Max is 0,
		        // so IsEmpty is true even though Total is -5.
		        IsEmpty = Max == decimal.Zero;
		    }
		}
	}
}
