/*
 * String keys for notification user-info dictionaries; NotificationService reads the notification
 * type under TypeInfoKey, and its value must parse as NotificationTypesEnum.
 */
namespace EvdeRen.Logic
{
    public static class UserInfoKeys
    {
        public static readonly string TypeInfoKey = "notificationType";
        public static readonly string RecurringUidInfoKey = "recurringUid";
        public static readonly string TransactionDateKey = "date";
        public static readonly string MoneyKey = "money";
        public static readonly string DestinationKey = "destination";
        public static readonly string PriorityKey = "priorityKey";
    }
}
