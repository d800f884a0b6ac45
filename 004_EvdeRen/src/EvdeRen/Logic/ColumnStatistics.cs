/*
 * Keeps two public lists of date statistics and returns their merged contents.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public class ColumnStatistics<TStatistics> where TStatistics : IDateStatistics
    {
        public IEnumerable<TStatistics> GetAll()
        {
            // Union lists OtherStats first and drops duplicates by TStatistics default equality.
            return OtherStats.Union(FullStats);
        }

        public IList<TStatistics> OtherStats = new List<TStatistics>();

        public IList<TStatistics> FullStats = new List<TStatistics>();
    }
}
