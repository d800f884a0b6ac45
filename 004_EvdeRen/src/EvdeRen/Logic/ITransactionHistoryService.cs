/*
 * Declares one query that returns transaction history for a date interval, narrowed by a
 * FeedFilter.
 */
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Logic.Statistics;
using EvdeRen.Data;

namespace EvdeRen.Logic
{
    public interface ITransactionHistoryService
    {
        IList<TransactionHistory> GetHistoryForPeriod(FeedFilter filter, DateInterval forPeriod);
    }
}
