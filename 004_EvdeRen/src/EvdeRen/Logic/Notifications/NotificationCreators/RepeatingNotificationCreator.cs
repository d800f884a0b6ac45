/*
 * Builds a reminder for a scheduled transaction that names its amount in the destination
 * category's currency, and returns null when that category cannot be found.
 */
using EvdeRen.Data;
using EvdeRen.Data.Notifications;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;

namespace EvdeRen.Logic.Notifications.NotificationCreators
{
    public class RepeatingNotificationCreator : INotificationCreator<Transaction>
    {
        public NotificationPrototype Create(Transaction transaction, int id = 0)
        {
            // Services come from the global container on every call, and the category is looked up
            // by DestinationUidVer2.
            var category = IoCContainer.Container.Resolve<ICategoryService>().Get(transaction.DestinationUidVer2);
            if (category == null)
            {
                return null;
            }

            var money = IoCContainer.Container.Resolve<ICurrencyService>()
                .FormatMoney(transaction.DestinationAmount, category.CurrencyId);

            var item = new NotificationPrototype
            {
                AlertBody = string.Format(Text.Current.FutureTransactionNotification, money, category.Name),
                AlertAction = Text.Current.LogInTitle,
                TypeInfo = NotificationTypesEnum.RepeatingTransactions,
                FireDate = id == 0 ? transaction.Date.Date.AddHours(12) : transaction.Date.Date.AddHours(20),
                Priority = 1,
            };
            // Handlers must read the transaction back under this exact key.
            item.UserInfo.Add("transactionUid", transaction.Uid);

            return item;
        }
    }
}
