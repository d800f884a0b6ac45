/*
 * Contract for cash-flow point storage: lookup by date ticks, checks for points before or after a
 * date, insertion, range deletion and clearing.
 */
using System;
using System.Collections.Generic;

namespace Data.CashFlow
{
    public interface ICashFlowRepository
    {
        CashFlowData Get(long dateTicks);
        IEnumerable<CashFlowData> GetAll();
        bool Exist(long dateTicks);
        bool AnyEarlierThan(long dateTicks);
        bool AnyLaterThan(long dateTicks);
        void Insert(CashFlowData cashflowData);
        void DeleteTicksRange(DateTime fromDate, DateTime date);
        void Clear();
    }
}
