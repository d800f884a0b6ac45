namespace EvdeRen.Data.Notifications
{
    public enum NotificationTypesEnum
    {
        Undefined,
        Debt,
        Sale,
        RepeatingTransactions,
        FutureTransactions,
        DailyBill,
        Daily,
        ProactiveDaily,
        MissedTransactions,
        OverdueUpcomingProactive,
        Retention,
        RetencionInactive,
        // other names the code gives to the same kinds: each is set under one name and read under another
        LendMoney = Debt,
        SaleNotification = Sale,
        RepeatingTransactionAlert = RepeatingTransactions,
        TransactionInFuture = FutureTransactions,
        DailyBillNotification = DailyBill,
        MissedTransactionsNotification = MissedTransactions,
        Retencion = Retention,
        RetentionAlert = Retention
    }
}
