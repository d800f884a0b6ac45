/*
 * Declares transaction queries over dates: counts keyed by string for an array of uids, an
 * aggregate expense figure for a DateInterval, and the transactions selected between two dates.
 */
using System;
using System.Collections.Generic;
using Evderen.Services.CommonLogic.Common;
using Evderen.Services.CommonLogic.Interfaces.Objects;

namespace Evderen.Services.CommonLogic.Transactions
{
    public interface ITransactionDistributor
    {
        Dictionary<string, int> CountTransactions(string[] uids, DateTime fromDate, DateTime beforeDate);
        decimal GetAllExpensesStatistics(DateInterval dateInterval);
        IList<ITransaction> SelectForPeriod(DateTime fromDate, DateTime beforeDate);
    }
}
