namespace Feed.Adapter
{
    public enum FeedViewHolderType
    {
        Transaction,
        Header,
        TransactionSummary,
        NewsBlock,
        BlankBot,
        GoalManagement,
        PeriodFeed,
        PeriodCategory,
        GuideBot,
        Statistic,
        RepeatingHelp
    }
}
