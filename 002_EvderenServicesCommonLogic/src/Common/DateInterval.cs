/*
 * Represents a span of calendar days in which each end is kept twice: as an inclusive bound and as
 * the exclusive bound one day further out. The factory methods fill all four bounds and leave
 * DateTime.MinValue or MaxValue unchanged as open ends. IsBelongToInterval tests only the
 * inclusive pair, and CompareTo orders intervals by inclusive start, then inclusive end.
 */
namespace Evderen.Services.CommonLogic.Common
{
    public struct DateInterval:IComparable
	{

        public DateTime StartDateExclude { get; set; }
        public DateTime StartDateInclude { get; set; }
        public DateTime EndDateExclude { get; set; }
        public DateTime EndDateInclude { get; set; }

        /// <summary>
        /// Drops the time of day, so 15 March 18:30 gives an inclusive end of 15 March 00:00 and an
        /// exclusive end of 16 March.
        /// </summary>
        public void SetEndDateIncluded(DateTime date)
        {
            EndDateInclude = date.Date;
            EndDateExclude = EndDateInclude.AddDays(1);
        }

        /// <summary>
        /// Treats startDate as inclusive and endDate as exclusive. For example, (1 March, 1 April)
        /// covers 1 to 31 March, with the last day of February and 1 April as the exclusive bounds.
        /// The sentinel checks keep AddDays from throwing at the limits of the DateTime range.
        /// </summary>
        public static DateInterval Create2(DateTime startDate, DateTime endDate)
        {
            return new DateInterval()
            {
                StartDateInclude = startDate == DateTime.MinValue ? DateTime.MinValue : startDate,
                StartDateExclude = startDate == DateTime.MinValue ? DateTime.MinValue : startDate.AddDays(-1),
                EndDateExclude = endDate == DateTime.MaxValue ? DateTime.MaxValue : endDate,
                EndDateInclude = endDate == DateTime.MaxValue ? DateTime.MaxValue : endDate.AddDays(-1)
            };
        }

        [Obsolete("Please use Create(startDate, endDate) method")]
        public static DateInterval Create(DateTime startDate, bool isStartDateInclude, DateTime endDate, bool isEndDateInclude)
        {
            return new DateInterval()
            {
                StartDateInclude = startDate == DateTime.MinValue ? DateTime.MinValue : isStartDateInclude ? startDate : startDate.AddDays(1),
                StartDateExclude = startDate == DateTime.MinValue ? DateTime.MinValue : isStartDateInclude ? startDate.AddDays(-1) : startDate,
                EndDateInclude = endDate == DateTime.MaxValue ? DateTime.MaxValue : isEndDateInclude ? endDate : endDate.AddDays(1),
                EndDateExclude = endDate == DateTime.MaxValue ? DateTime.MaxValue : isEndDateInclude ? endDate.AddDays(-1) : endDate
            };
        }

        public bool IsBelongToInterval(DateTime time)
        {
            // Both ends are inclusive and are compared with the time of day, so with an inclusive
            // end at midnight, any later moment that day falls outside.
            return (time >= StartDateInclude) && (time <= EndDateInclude);
        }

        public override string ToString()
        {
            return string.Format("[DateInterval: StartDateExclude={0}, StartDateInclude={1}, EndDateExclude={2}, EndDateInclude={3}]", StartDateExclude, StartDateInclude, EndDateExclude, EndDateInclude);
        }		

		public override bool Equals(object obj)
		{
			if (obj is DateInterval)
			{
				var interval = (DateInterval)obj;
                return (interval.StartDateInclude == StartDateInclude)
                    && (interval.StartDateExclude == StartDateExclude)
                    && (interval.EndDateInclude == EndDateInclude)
                    && (interval.EndDateExclude == EndDateExclude);
			}

			return false;
		}

        /// <summary>
        /// Exclusive bounds are ignored, so two intervals that differ only there compare as 0 while
        /// Equals returns false. A non-DateInterval argument, null included, sorts before this
        /// instance.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj is DateInterval)
            {
                var interval = (DateInterval)obj;

                if (StartDateInclude > interval.StartDateInclude)
                {
                    return 1;
                }

                if (StartDateInclude == interval.StartDateInclude && EndDateInclude > interval.EndDateInclude)
                {
                    return 1;
                }

                if (StartDateInclude == interval.StartDateInclude && EndDateInclude == interval.EndDateInclude)
                {
                    return 0;
                }

                return -1;
            }

            return 1;
        }
	}
}
