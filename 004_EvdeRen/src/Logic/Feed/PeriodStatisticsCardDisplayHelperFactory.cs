/*
 * Selects the statistics card helper for a category type from the injected helpers, by asking each
 * one whether it applies.
 */
using CategoryType = global::Evderen.Services.CommonLogic.Enums.CategoryType;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Logic.Feed
{
	public class PeriodStatisticsCardDisplayHelperFactory : IPeriodStatisticsCardDisplayHelperFactory
	{
		private readonly IEnumerable<IPeriodStatisticsCardDisplayHelper> _helpers;

		public PeriodStatisticsCardDisplayHelperFactory(IEnumerable<IPeriodStatisticsCardDisplayHelper> helpers)
		{
			_helpers = helpers;
		}

		public IPeriodStatisticsCardDisplayHelper FromType(CategoryType type)
		{
			// The first helper in enumeration order that accepts the type wins, so if two helpers
			// accept one type, the earlier one is used. A type that no helper accepts throws
			// ArgumentException instead of returning null.
			var helper = _helpers.FirstOrDefault(c => c.AppropriateFor(type));

			if (helper == null)
			{
				throw new ArgumentException("Cant find appropriate PeriodStatisticsCardDisplayHelper class for this category type");
			}

			return helper;
		}
	}
}
