/*
 * Builds the daily spending notification, which compares today's expense total with the average
 * daily expense over the last 30 days. Both amounts are formatted as positive money, with the
 * ruble sign replaced by a text abbreviation. The statistics and currency services are resolved
 * from the IoC container once, when the creator is constructed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Notifications;
using EvdeRen.Logic;
using EvdeRen.Logic.Services;

namespace EvdeRen.Logic
{
    public class DailyBillNotificationCreator : INotificationCreator<DateTime>
    {
        private IOldStatisticsService statisticService;
        private ICurrencyService currencyService;

        public DailyBillNotificationCreator()
        {
            statisticService = IoCContainer.Container.Resolve<IOldStatisticsService>();
            currencyService = IoCContainer.Container.Resolve<ICurrencyService>();
        }
        public NotificationPrototype Create(System.DateTime fireDate, int id = 0)
        {
            var todayStatistics = statisticService.GetDayStatistics(System.DateTime.Now.Date);

            var todayExpenses = todayStatistics.ExpenseAmount;

            var lastMonthDays = new List<DayStatistics>();

            // The loop covers today and the 29 days before it (i from 0 to 29). Days with zero
            // expense are left out, so the average is taken only over days that had spending. For
            // example, 300 and 100 on two days and nothing on the rest gives an average of 200.
            for (var i = 0; i < 30; i++)
            {
                var dayStat = statisticService.GetDayStatistics(System.DateTime.Now.Date.AddDays(-i));

                if (dayStat.ExpenseAmount != 0)
                    lastMonthDays.Add(dayStat);
            }

            // Stays zero when no day in the window had expenses, because Average on an empty
            // sequence would throw.
            var medialExpenses = (decimal)0;

            if (lastMonthDays.Any())
                medialExpenses = lastMonthDays.Average(ds => ds.ExpenseAmount);

            // When today has no expenses, the fire date becomes DateTime.MaxValue instead of the
            // requested one. The id argument is not used.
            return new NotificationPrototype
                {
                    AlertBody = string.Format(
                                        Text.Current.DailyBillNotification, 
                                        currencyService.FormatMoney(Math.Abs(todayExpenses)).Replace("₽", "р."), 
                                        currencyService.FormatMoney(Math.Abs(medialExpenses)).Replace("₽", "р.")),
                    AlertAction = Text.Current.LogInTitle,
                    FireDate = todayExpenses == 0 ? System.DateTime.MaxValue : fireDate,
                    TypeInfo = NotificationTypesEnum.DailyBillNotification,
                    Priority = 1
                };
        }
    }
}
