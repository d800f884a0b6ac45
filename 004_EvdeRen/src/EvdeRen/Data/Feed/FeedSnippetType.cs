namespace EvdeRen.Data.Feed
{
    public enum FeedSnippetType
    {
        News,
        Subscription,
        Share,
        RateUs,
        Knowledge,
        Goal,
        PremiumOneYearSubscription,
        PremiumUnlimitedSubscription,
        PremiumMonth,
        MobileAppLink,
        PremiumDiscountPitch,
        Category,
        Guide,
        Overspending,
        SmsRequest,
        Sync,
        // another name the code gives to the same kind: set as News (the server's cards), read as Tip
        Tip = News
    }
}
