namespace EvdeRen.Data
{
    // Row per (transaction, tag) pair, kept in step with Transaction.TagLine by the transaction repository.
    public class TransactionTagLink
    {
        /// <summary>
        /// Neither property is a key, so nothing here stops a duplicate pair.
        /// </summary>
        public string TransactionUid { get; set; }
        public string TagUid { get; set; }
    }
}
