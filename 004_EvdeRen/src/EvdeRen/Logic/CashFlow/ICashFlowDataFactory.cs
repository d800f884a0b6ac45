/*
 * Declares a factory that builds one CashFlowData entry from a long date and a decimal value.
 */
using Data.CashFlow;

namespace Evderen.Logic.CashFlow
{
    public interface ICashFlowDataFactory
    {
        CashFlowData Create(long date, decimal value);
    }
}
