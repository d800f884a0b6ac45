/*
 * Stores each purchase receipt before asking the licence manager to verify, so the receipt
 * survives a failed or interrupted check. The stored receipt is removed only inside the
 * verification callback, and only once HasLicense is true.
 */
using System;
using EvdeRen.Logic.License;

namespace EvdeRen.Logic.Purchases
{
    // A purchase is kept as unconfirmed until the server's licence verification grants the licence it paid for.
    public class PurchaseProtocol : IPurchaseProtocol
    {
        private readonly IUnconfirmedPurchasesStorage unconfirmedPurchasesStorage;
        private readonly ILicenseManager licenseManager;

        public PurchaseProtocol(IUnconfirmedPurchasesStorage unconfirmedPurchasesStorage, ILicenseManager licenseManager)
        {
            this.unconfirmedPurchasesStorage = unconfirmedPurchasesStorage;
            this.licenseManager = licenseManager;
        }

        public void ConfirmPurchase(string paymentMethod, string productId, string transactionDate, string transactionId,
            string metaInfo, bool renewable, Action<bool> callback)
        {
            var receipt = new PurchaseReceipt
            {
                PaymentMethod = paymentMethod,
                ProductId = productId,
                TransactionDate = transactionDate,
                TransactionId = transactionId,
                MetaInfo = metaInfo,
                Renewable = renewable,
            };
            // Storing comes first so that if verification never completes, ReconfirmPurchases can
            // still find the receipt later.
            unconfirmedPurchasesStorage.Add(receipt);
            Confirm(receipt, callback);
        }

        public bool ReconfirmPurchases(Action<bool> callback = null, bool reset = false)
        {
            // Each call retries only the first stored receipt. It returns false without invoking
            // the callback when none remain.
            var receipt = unconfirmedPurchasesStorage.Find();
            if (receipt == null)
            {
                return false;
            }

            Confirm(receipt, callback);
            return true;
        }

        private void Confirm(PurchaseReceipt receipt, Action<bool> callback)
        {
            licenseManager.VerifyAsync(e =>
            {
                // Confirmation rests on HasLicense as read after verification finishes, not on the
                // argument passed to the callback.
                var confirmed = licenseManager.HasLicense;
                if (confirmed)
                {
                    unconfirmedPurchasesStorage.Remove(receipt);
                }

                callback?.Invoke(confirmed);
            });
        }
    }
}
