/*
 * Turns a future transaction into a NotificationPrototype that fires at the transaction's date.
 * Its text comes from the destination category and formatted amount; the category and currency
 * services are resolved from the IoC container.
 */
using System;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;
using EvdeRen.Logic.Categories;

namespace EvdeRen.Logic
{
    public class TransactionInFutureNotifcationCreator
        : INotificationCreator<Data.Transaction>
    {
        public NotificationPrototype Create(Data.Transaction transaction, int id = 0)
        {
            string actionBarTitle = Text.Current.LogInTitle;
            var category = IoCContainer.Container.Resolve<ICategoryService>()
                .Get(transaction.DestinationUidVer2);

            // Priority 1 means that in ScheduleNotification this displaces same-day notifications
            // with higher Priority values.
            return new NotificationPrototype
            {
                AlertBody = string.Format(Text.Current.FutureTransactionNotification,
                                          IoCContainer.Container.Resolve<Services.ICurrencyService>().FormatMoney(transaction.DestinationAmount, category.CurrencyId).Replace("₽", "р."), category.Name),
                AlertAction = actionBarTitle,
                TypeInfo = NotificationTypesEnum.FutureTransactions,
                FireDate = transaction.Date,
                Priority = 1,
            };
        }

    }
}
