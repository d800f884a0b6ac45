/*
 * Storage contract for rows that link a payment transaction, the key, to a debt transaction, with
 * lookup from the debt side.
 */
using System.Collections.Generic;

namespace EvdeRen.Data
{
    public interface IDebtPaymentRepository
    {
        DebtPayment Get(string debtPaymentTransactionUid);
        bool Exists(string debtPaymentUid);
        IEnumerable<DebtPayment> GetByDebtTransactionUid(string debtTransactionUid);
        void Insert(DebtPayment debtPayment);
        void Delete(DebtPayment debtPayment);
        void Clear();
    }
}
