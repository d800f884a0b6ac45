/*
 * Validates the source and destination amount texts of a transaction through the injected amount
 * validator. It reports one error message via the optional callback and returns a (success,
 * source, destination) tuple.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Logic;
using Evderen.Logic.Transactions.Interfaces;

namespace Evderen.Logic.Transactions
{
    public class TransactionAmountValidator : ITransactionAmountValidator
    {
        private readonly IAmountValidator amountValidator;

        public TransactionAmountValidator(IAmountValidator amountValidator)
        {
            this.amountValidator = amountValidator;
        }

        public Tuple<bool, decimal, decimal> CheckTransaction(string sourceAmount, string destinationAmount, Action<string> errorCallback = null)
        {
            var source = amountValidator.Validate(sourceAmount, false);
            // An empty destination reuses the source result, so both amounts end up equal.
            var destination = string.IsNullOrEmpty(destinationAmount) ? source : amountValidator.Validate(destinationAmount, false);

            // The source error takes precedence; the destination error is reported only if the
            // source has none.
            var error = !string.IsNullOrEmpty(source.Item2) ? source.Item2 : destination.Item2;
            // A null or zero amount without a validator error still fails, using the WrongAmount
            // text.
            if (string.IsNullOrEmpty(error) && (source.Item1.GetValueOrDefault() == 0 || destination.Item1.GetValueOrDefault() == 0))
            {
                error = Text.Current.WrongAmount;
            }

            if (!string.IsNullOrEmpty(error))
            {
                errorCallback?.Invoke(error);
                return new Tuple<bool, decimal, decimal>(false, 0, 0);
            }

            // Both values are non-null here, because a null amount would have failed the zero
            // check above.
            return new Tuple<bool, decimal, decimal>(true, source.Item1.Value, destination.Item1.Value);
        }
    }
}
