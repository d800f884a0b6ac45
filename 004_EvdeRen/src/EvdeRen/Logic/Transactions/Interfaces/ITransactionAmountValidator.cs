/*
 * Checks source and destination amount strings, returning a bool and two decimals in a Tuple;
 * errorCallback is optional.
 */
using System;

namespace Evderen.Logic.Transactions.Interfaces
{
    public interface ITransactionAmountValidator
    {
        Tuple<bool, decimal, decimal> CheckTransaction(string sourceAmount, string destinationAmount, Action<string> errorCallback = null);
    }
}
