/*
 * Confirms store purchases; each call reports success through an Action<bool> callback rather than
 * a return value.
 */
using System;

namespace EvdeRen.Logic.Purchases
{
    public interface IPurchaseProtocol
    {
        void ConfirmPurchase(string paymentMethod,
            string productId,
            string transactionDate,
            string transactionId,
            string metaInfo,
            bool renewable,
            Action<bool> callback);

        /// <summary>
        /// Has both a bool result and an optional callback, which may be null; reset defaults to
        /// false.
        /// </summary>
        bool ReconfirmPurchases(Action<bool> callback = null, bool reset = false);
    }
}
