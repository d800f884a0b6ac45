/*
 * Builds the reminder for a debt transaction, due at noon on the debt's deadline date. The source
 * category sets the direction. A DebtIncome source gives the pay-debt text with the source amount
 * in the source currency. Any other source gives the return-debt text with the destination amount
 * in the destination currency.
 */
using EvdeRen.Data;
using EvdeRen.Data.Notifications;
using EvdeRen.Logic;
using EvdeRen.Logic.Categories;
using EvdeRen.Logic.Services;
using Evderen.Services.CommonLogic.Enums;

namespace EvdeRen.Logic
{
    public class DebtNotificationCreator : INotificationCreator<Transaction>
    {
        public NotificationPrototype Create(Transaction debtTransaction, int id = 0)
        {
            // Both services are resolved from the container on every call, not kept in fields.
            ICurrencyService currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
            ICategoryService categoryService = IoCContainer.Container.Resolve<ICategoryService>();
            var isIncomeDebt = categoryService.Get(debtTransaction.SourceUid).CategoryType == CategoryType.DebtIncome;
            var sourceCategory = categoryService.Get(debtTransaction.SourceUid);
            var destinationCategory = categoryService.Get(debtTransaction.DestinationUidVer2);

            string money = isIncomeDebt
                ? currencyService.FormatMoney(debtTransaction.SourceAmount, sourceCategory.CurrencyId)
                : currencyService.FormatMoney(debtTransaction.DestinationAmount, destinationCategory.CurrencyId);

            var body = isIncomeDebt
                ? string.Format(Text.Current.PayDebtNotification, money)
                : string.Format(Text.Current.ReturnDebtNotification, money);

            var item = new NotificationPrototype
            {
                AlertBody = body,
                AlertAction = Text.Current.Return,
            };

            // Date drops the time of day, so a deadline at any hour fires at 12:00 on that day.
            item.FireDate = debtTransaction.DebtDeadLine.Date.AddHours(12);
            item.Priority = 1;
            item.TypeInfo = NotificationTypesEnum.LendMoney;
            // The notification carries the transaction Uid under the key "Uid".
            item.UserInfo.Add("Uid", debtTransaction.Uid);

            return item;
        }
    }
}
