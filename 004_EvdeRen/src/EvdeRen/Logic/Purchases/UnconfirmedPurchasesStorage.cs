/*
 * Keeps pending purchase receipts as one JSON list under a single settings key. Each call loads
 * the whole list, changes it and writes it back. Receipts are matched by TransactionId, so Add
 * leaves at most one entry per id.
 */
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Logic.Serialization;

namespace EvdeRen.Logic.Purchases
{
    public class UnconfirmedPurchasesStorage : IUnconfirmedPurchasesStorage
    {
        private const string StorageKey = "UnconfirmedPurchases";

        private readonly ISettingsStorage settingsStorage;
        private readonly IJsonSerializer jsonSerializer;

        public UnconfirmedPurchasesStorage(ISettingsStorage settingsStorage, IJsonSerializer jsonSerializer)
        {
            this.settingsStorage = settingsStorage;
            this.jsonSerializer = jsonSerializer;
        }

        public bool HaveUnconfirmedPurchases
        {
            get { return Load().Any(); }
        }

        public void Add(PurchaseReceipt purchase)
        {
            var purchases = Load();
            // Re-adding a known TransactionId replaces the old entry and moves it to the end of
            // the list, behind receipts that Find returns first.
            purchases.RemoveAll(p => p.TransactionId == purchase.TransactionId);
            purchases.Add(purchase);
            Save(purchases);
        }

        public PurchaseReceipt Find()
        {
            return Load().FirstOrDefault();
        }

        public void Remove(PurchaseReceipt purchase)
        {
            var purchases = Load();
            // Matching is by TransactionId, so a receipt instance rebuilt from other data still
            // removes the stored one.
            purchases.RemoveAll(p => p.TransactionId == purchase.TransactionId);
            Save(purchases);
        }

        private List<PurchaseReceipt> Load()
        {
            var json = settingsStorage.GetString(StorageKey);
            // A missing or empty string, or JSON that deserializes to null, yields an empty list,
            // so callers never receive null.
            return string.IsNullOrEmpty(json)
                ? new List<PurchaseReceipt>()
                : jsonSerializer.DeserializeObject<List<PurchaseReceipt>>(json) ?? new List<PurchaseReceipt>();
        }

        private void Save(List<PurchaseReceipt> purchases)
        {
            settingsStorage.SetString(StorageKey, jsonSerializer.SerializeObject(purchases));
        }
    }
}
