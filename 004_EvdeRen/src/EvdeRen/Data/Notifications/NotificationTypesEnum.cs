namespace EvdeRen.Data.Notifications
{
    public enum NotificationTypesEnum
    {
        Undefined,
        Debt,
        LendMoney,
        Sale,
        SaleNotification,
        RepeatingTransactions,
        RepeatingTransactionAlert,
        FutureTransactions,
        TransactionInFuture,
        DailyBill,
        DailyBillNotification,
        Daily,
        ProactiveDaily,
        MissedTransactions,
        MissedTransactionsNotification,
        OverdueUpcomingProactive,
        Retention,
        Retencion,
        RetencionInactive,
        RetentionAlert
    }
}
