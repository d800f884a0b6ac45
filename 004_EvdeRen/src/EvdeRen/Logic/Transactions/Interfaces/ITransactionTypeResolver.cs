/*
 * Chooses a TransactionType from the source and destination categories; isVirtual defaults to
 * false.
 */
using EvdeRen.Data;

namespace Evderen.Logic.Transactions.Interfaces
{
    public interface ITransactionTypeResolver
    {
        TransactionType Resolve(Category source, Category destination, bool isVirtual = false);
    }
}
