/*
 * Builds a CashFlowData record from a date held as a long and a decimal value, and sets no other
 * fields.
 */
using global::Logic.CashFlow;
using Data.CashFlow;

namespace Evderen.Logic.CashFlow {
	public class CashFlowDataFactory : ICashFlowDataFactory {
        public CashFlowData Create(long date, decimal value) {
            return new CashFlowData() {
                 Date = date,
                 Value = value
            };
        }
    }
}
