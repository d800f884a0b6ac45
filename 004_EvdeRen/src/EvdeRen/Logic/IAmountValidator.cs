using System;

namespace EvdeRen.Logic
{
    /// <summary>
    /// Validator for checking amount values as a string
    /// </summary>
    public interface IAmountValidator
    {
        /// <summary>
        /// Returns the parsed value and a message as a pair. Negative amounts pass unless
        /// allowNegative is false.
        /// </summary>
        Tuple<decimal?, string> Validate(string strAmount, bool allowNegative = true);

        decimal? Parse(string amount);
    }
}
