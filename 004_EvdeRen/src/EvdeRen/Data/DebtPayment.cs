/*
 * Row linking a payment transaction, which is its primary key, to a debt transaction.
 */
using SQLite;

namespace EvdeRen.Data
{
    public class DebtPayment
    {
        [PrimaryKey]
        public string DebtPaymentTransactionUid { get; set; }
        public string DebtTransactionUid { get; set; }
    }
}
