/*
 * SQLite store of cash-flow points keyed by their date in ticks, built on SqliteRepository's Find,
 * Table and Db members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Repositories;

namespace Data.CashFlow
{
    public class CashFlowRepository : SqliteRepository<CashFlowData>, ICashFlowRepository
    {
        public CashFlowRepository(IDbManager dbManager) : base(dbManager)
        {
        }

        public CashFlowData Get(long dateTicks) => Find(dateTicks);

        /// <summary>
        /// Sorted by date ascending and materialised into a list.
        /// </summary>
        public IEnumerable<CashFlowData> GetAll() => Table.OrderBy(c => c.Date).ToList();

        public bool Exist(long dateTicks) => Find(dateTicks) != null;

        public bool AnyEarlierThan(long dateTicks) => Table.Where(c => c.Date < dateTicks).Count() > 0;

        public bool AnyLaterThan(long dateTicks) => Table.Where(c => c.Date > dateTicks).Count() > 0;

        // Both ends included.
        public void DeleteTicksRange(DateTime fromDate, DateTime date)
        {
            // The lower bound is cut to midnight of fromDate while the upper bound keeps date's
            // time of day. As a result, every point on fromDate's day is removed, but points later
            // on date's day than its time are kept.
            Db.Execute("DELETE FROM [CashFlowData] WHERE Date >= ? AND Date <= ?", fromDate.Date.Ticks, date.Ticks);
        }
    }
}
