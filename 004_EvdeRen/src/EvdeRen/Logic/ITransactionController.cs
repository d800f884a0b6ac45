using System;
using System.Collections.Generic;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.RepeatingTransactions;

namespace EvdeRen.Logic
{
    /// <summary>
    /// All amounts arrive as text, each in the currency of its category. Create returns the
    /// transaction or null, while CreateAsync returns only a bool. Update takes every field
    /// explicitly, including both debt dates, with no defaults. Errors can be reported through the
    /// optional errorCallback.
    /// </summary>
    public interface ITransactionController
    {
        // Might be used to retrieve a Tranaction from its uid
        Transaction Get(string uid);

        /// <summary>
        /// Creates a new transaction in database asynchronously via globally shared Transaction controller (ITransactionController)
        /// </summary>
        /// <param name="source">Source category.</param>
        /// <param name="destination">Destination category.</param>
        /// <param name="sourceAmount">Amount in source category currency.</param>
        /// <param name="destinationAmount">Amount in destination category currency.</param>
        /// <param name="note">Note.</param>
        /// <param name="date">Date and time of the transaction. Map's to iOS logic impl 'dateCreated'</param>
        /// <param name="debtorCreditor">Name of the debtor/creditor. Must be not null when one of the categories is debt</param>
        /// <param name="debtDeadline">Date of debt close</param>
        /// <param name="tags">List of tag IDs to assign to this transaction. Must be not null, can be empty.</param>
        /// <param name="tagsOwnerUid">Category from which these tags are owned by. Must be not null if tags are not empty.</param>
        bool CreateAsync(Category source,
                         Category destination,
                         string sourceAmount,
                         string destinationAmount,
                         string note,
                         DateTime date,
                         string debtorCreditor = "",
                         DateTime debtDeadline = default(DateTime),
                         IEnumerable<string> tags = null,
                         string tagsOwnerUid = "",
                         RepeatingTransactionModel repeating = null,
                         Action<string> errorCallback = null);

        /// <summary>
        /// Creates a new transaction in database via globally shared Transaction controller (ITransactionController)
        /// </summary>
        /// <returns>Transaction or NULL.</returns>
        /// <param name="source">Source category.</param>
        /// <param name="destination">Destination category.</param>
        /// <param name="sourceAmount">Amount in source category currency.</param>
        /// <param name="destinationAmount">Amount in destination category currency.</param>
        /// <param name="note">Note.</param>
        /// <param name="date">Date and time of the transaction. Map's to iOS logic impl 'dateCreated'</param>
        /// <param name="debtorCreditor">Name of the debtor/creditor. Must be not null when one of the categories is debt</param>
        /// <param name="debtDeadline">Date of debt close</param>
        /// <param name="tags">List of tag IDs to assign to this transaction. Must be not null, can be empty.</param>
        /// <param name="tagsOwnerUid">Category from which these tags are owned by. Must be not null if tags are not empty.</param>
        Transaction Create(Category source,
                           Category destination,
                           string sourceAmount,
                           string destinationAmount,
                           string note,
                           DateTime date,
                           string debtorCreditor = "",
                           DateTime debtDeadline = default(DateTime),
                           IEnumerable<string> tags = null,
                           string tagsOwnerUid = "",
                           RepeatingTransactionModel repeating = null,
                           Action<string> errorCallback = null);

        /// <summary>
        /// Updates a transaction in database for given CategoryUid and TransactionUid with new values
        /// </summary>
        /// <returns>The updated Transaction object, or NULL in case of an error.</returns>
        /// <param name="uid">Transaction's uid. Required to find and update the original Transaction</param>
        /// <param name="source">Source category.</param>
        /// <param name="destination">Destination category.</param>
        /// <param name="sourceAmount">Amount in source category currency.</param>
        /// <param name="destinationAmount">Amount in destination category currency.</param>
        /// <param name="note">Note.</param>
        /// <param name="date">Date and time of the transaction. Map's to iOS logic impl 'dateCreated'</param>
        /// <param name="debtorCreditor">Name of the debtor/creditor. Must be not null when one of the categories is debt</param>
        /// <param name="debtDeadline">Date of debt close</param>
        /// <param name="debtPaymentDate">Date of debt payment</param>
        /// <param name="tags">List of tag IDs to assign to this transaction. Must be not null, can be empty.</param>
        /// <param name="tagsOwner">Category from which these tags are owned by. Must be not null if tags are not empty.</param>
        Transaction Update(string uid,
                           Category source,
                           Category destination,
                           String sourceAmount,
                           String destinationAmount,
                           string note,
                           DateTime date,
                           string debtorCreditor,
                           DateTime debtDeadline,
                           DateTime debtPaymentDate,
                           IEnumerable<string> tags,
                           string tagsOwner,
                           RepeatingTransactionModel repeating = null,
                           Action<string> errorCallback = null);

        /// <summary>
        /// Completes the transaction. Transaction will be automatically placed to the past by setting the current date
        /// and time to it. If transaction is repeating, next occurence transaction will be generated and made
        /// automatically.
        /// </summary>
        /// <returns>True if transaction has been completed successfully, false otherwise.</returns>
        /// <param name="transaction">Transaction which is about to be completed.</param>
        bool Complete(Transaction transaction);

        /// <summary>
        /// Overload by uid of Complete(Transaction), with the same true-or-false success result.
        /// </summary>
        bool Complete(string uid);

        /// <summary>
        /// Deletes an existing Transaction by its UID
        /// </summary>
        /// <param name="uid">UID of the Transaction to delete.</param>
        void Delete(string uid);

        /// <summary>
        /// Determines whether there are any transactions in database, either AMOUNT or AMOUNT2 (TransferAmount)
        /// contain the certain category given by UID.
        /// </summary>
        /// <returns><c>true</c> if category does not contain transactions; otherwise, <c>false</c>.</returns>
        /// <param name="categoryUid">UID of the category to check</param>
        bool IsCategoryUnused(string categoryUid);

        /// <summary>
        /// Returns the transactions for the given repeating id as a list.
        /// </summary>
        List<Transaction> GetForRepeating(string id);
    }
}
