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
        Tip
    }
}
