/*
 * Declares conversion between data objects and Proto message types. ToProto and ToObject overloads
 * pair tags, tag bindings, repeating transactions, transactions and categories in both directions.
 * Expenses and feed cards convert one way only.
 */
using EvdeRen.Data;
using EvdeRen.Data.Feed;
using EvdeRen.Data.Tags;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using Logic.FinanceAnalytics;
using Proto;

namespace EvdeRen.Logic
{
    public interface IProtoConverter
    {
        /// <summary>
        /// One-way: an expense model converts to a proto, with no reverse declared.
        /// </summary>
        ExpenseProto ToProto(FinanceAnalyticExpenseModel model);

        /// <summary>
        /// One-way: a feed snippet is built from a CardProto, with no reverse declared.
        /// </summary>
        FeedSnippet ToFeedSnippet(CardProto proto);

        /// <summary>
        /// Tag and TagNew each have their own proto type and their own pair of overloads.
        /// </summary>
        Tag ToObject(TagProto proto);

        TagProto ToProto(Tag tag);

        TagNewProto ToProto(TagNew tag);

        TagNew ToObject(TagNewProto proto);

        CategoryTagBinding ToObject(CategoryTagBindingProto proto);

        CategoryTagBindingProto ToProto(CategoryTagBinding bindings);

        RepeatingTransaction ToObject(RepeatingProto proto);

        RepeatingProto ToProto(RepeatingTransaction repeating);

        Transaction ToObject(TransactionProto transProto);

        TransactionProto ToProto(Transaction transaction);

        Category ToObject(CategoryProto catProto);

        CategoryProto ToProto(Category category);
    }
}
