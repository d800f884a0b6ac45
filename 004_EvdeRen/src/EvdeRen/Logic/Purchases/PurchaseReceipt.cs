/*
 * Plain holder for a store purchase: payment method, product and transaction ids, the date as
 * text, extra info, and whether it renews.
 */
namespace EvdeRen.Logic.Purchases
{
    public class PurchaseReceipt
    {
        public string PaymentMethod { get; set; }

        public string ProductId { get; set; }

        public string TransactionDate { get; set; }

        public string TransactionId { get; set; }

        public string MetaInfo { get; set; }

        public bool Renewable { get; set; }
    }
}
