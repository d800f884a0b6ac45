/*
 * Generates concrete transactions from repeating templates. Each template holds a prototype
 * transaction, a period, a frequency and an until date. Every generation step moves LastRepeatDate
 * forward through GetNextRepeatDate, inserts a copy of the prototype dated there, and saves the
 * template with its counter incremented. A template is stopped (soft-deleted) once either category
 * of its prototype is missing or deleted, or once the next date passes RepeatUntil. Changes
 * refresh the main screen through the event bus and clear the sync flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvdeRen.Data;
using EvdeRen.Data.Transactions.Factories;
using EvdeRen.Data.Transactions.RepeatingTransactions;
using EvdeRen.Logic.Categories;
using Evderen.Logic.Transactions.Interfaces;
using Logic.EventBus;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic.Transactions.Repeating
{
    public class RepeatingTransactionService : IRepeatingTransactionService
    {
        private readonly IRepeatingTransactionRepository repeatingRepository;
        private readonly IRepeatingTransactionFactory repeatingFactory;
        private readonly ITransactionService transactionService;
        private readonly IRepeatingModelConverter repeatingConverter;
        private readonly ITransactionFactory transactionFactory;
        private readonly IEventBus eventBus;
        private readonly ISettingsService settingsService;
        private readonly IDateTimeService dateTimeService;
        private readonly ICategoryService categoryService;

        public RepeatingTransactionService(IRepeatingTransactionRepository repeatingRepository,
            IRepeatingTransactionFactory repeatingFactory,
            IRepeatingModelConverter repeatingConverter,
            ITransactionService transactionService,
            ITransactionFactory transactionFactory,
            IEventBus eventBus,
            ISettingsService settingsService,
            IDateTimeService dateTimeService,
            ICategoryService categoryService)
        {
            this.categoryService = categoryService;
            this.dateTimeService = dateTimeService;
            this.settingsService = settingsService;
            this.eventBus = eventBus;
            this.transactionFactory = transactionFactory;
            this.repeatingConverter = repeatingConverter;
            this.transactionService = transactionService;
            this.repeatingFactory = repeatingFactory;
            this.repeatingRepository = repeatingRepository;
        }

        public List<RepeatingTransactionModel> GetAll()
        {
            return repeatingRepository
                .GetAllExcludeDeleted()
                .Select(t => repeatingConverter.Convert(t))
                .ToList();
        }

        public RepeatingTransactionModel Get(string id)
        {
            var repeating = repeatingRepository.Get(id);
            if(repeating == null)
                return null;
            return repeatingConverter.Convert(repeating);
        }
        
        /// <summary>
        /// A false return means the template was just stopped, so its loop ends. Each step moves
        /// LastRepeatDate forward, so a template ends one occurrence past today. Example: a daily
        /// template last repeated today generates tomorrow's incomplete transaction, then the loop
        /// exits.
        /// </summary>
        public void RepeatTransactions()
        {
            var repeatings = repeatingRepository.GetRepeatingFor(dateTimeService.Now.Date);
            foreach(var repeating in repeatings)
            {
                while (repeating.LastRepeatDate <= dateTimeService.Now.Date)
                {
                    var repeated = RepeatTransaction(repeating, false);
                    if(!repeated)
                        break;
                }
            }
            TransactionChanged();
        }

        public RepeatingTransaction Create(RepeatingTransactionModel repeatingModel)
        {
            // The start date is the prototype's date when back-filling, or when that date is today
            // or later; otherwise it is now.
            if(repeatingModel.Prototype == null)
                throw new NullReferenceException("Repeating Model Protoype doesn't set on Create Repeating");

            var repeating = repeatingFactory.CreateFrom(repeatingModel);
            var prototype = transactionService.Get(repeating.Prototype.Uid);
            DateTime submitDate = repeatingModel.RepeatPastTransaction
                ? repeating.Prototype.Date
                : repeating.Prototype.Date.Date >= dateTimeService.Now.Date
                ? repeating.Prototype.Date
                : dateTimeService.Now;
               
             
            repeating.LastRepeatDate = submitDate;


            // The prototype joins the series and counts as complete unless it is dated after
            // today.
            prototype.RepeatingParentId = repeating.Id;
            prototype.IsComplete = prototype.Date.Date <= dateTimeService.Now.Date;
            transactionService.Update(prototype);
            
            if(repeatingModel.RepeatPastTransaction)
            {
                // Back-fill generates completed transactions up to and including today. Example: a
                // daily template whose prototype is 3 days old generates 2 days ago, yesterday and
                // today. Each step first checks that the next date is not after today.
                while(repeating.LastRepeatDate < dateTimeService.Now.Date && repeating.LastRepeatDate < repeating.RepeatUntil)
                {
                    var nextRepeatDate = GetNextRepeatDate(repeating);
                    if (nextRepeatDate > dateTimeService.Now.Date)
                        break;
                    var repeated = RepeatTransaction(repeating, true);
                    if(!repeated)
                        break;
                }
            }
            // Then one incomplete upcoming occurrence is generated, for example tomorrow in the
            // daily case. Only after that is the template inserted.
            RepeatTransaction(repeating, false);
            
            repeatingRepository.Insert(repeating);
            TransactionChanged();
            return repeating;
        }

        /// <summary>
        /// Generates the first occurrence after the template's existing LastRepeatDate, then stores
        /// the template.
        /// </summary>
        public void Insert(RepeatingTransaction repeating)
        {
            RepeatTransaction(repeating, false);
            repeatingRepository.Insert(repeating);
            TransactionChanged();
        }

        public RepeatingTransaction Update(RepeatingTransactionModel model)
        {
            // Incomplete transactions of the old series dated after the new prototype date are
            // deleted. The old template is stopped, and a new one built from the model restarts
            // from the prototype date with its next occurrence.
            var repeating = repeatingFactory.CreateFrom(model);

            var transactions = transactionService.GetForRepeating(model.Id).Where(t => t.Date > model.Prototype.Date && t.IsComplete.Value == false);
            foreach (var transaction in transactions)
                transactionService.Delete(transaction);

            repeating.LastRepeatDate = model.Prototype.Date;
            Stop(model.Id);
            RepeatTransaction(repeating, false);

            repeatingRepository.Insert(repeating);

            return repeating;
        }

        /// <summary>
        /// An unknown id does nothing. Stopping is a soft delete that keeps the record and
        /// timestamps it so the change can be synchronized.
        /// </summary>
        public void Stop(string repeatingParentId)
        {
            var repeatingTransaction = repeatingRepository.Get(repeatingParentId);
            if(repeatingTransaction == null)
                return;
            repeatingTransaction.LastRepeatDate = dateTimeService.Now.Date;
            repeatingTransaction.Deleted = true;
            repeatingTransaction.Timestamp = dateTimeService.UtcTicks;
            repeatingRepository.Update(repeatingTransaction);
            TransactionChanged();
        }

        /// <summary>
        /// Counts the steps from selectedDate until LastRepeatDate reaches or passes today on the
        /// system clock. The step that lands on or past today is counted too. Example: monthly from
        /// 40 days ago gives 2. The passed model's LastRepeatDate is overwritten with selectedDate.
        /// </summary>
        public int CalculatePastTransactions(DateTime selectedDate, RepeatingTransactionModel repeatingModel)
        {
            var counter = 0;
            repeatingModel.LastRepeatDate = selectedDate;
            var repeating = repeatingFactory.CreateFrom(repeatingModel);
            while(repeating.LastRepeatDate < DateTime.Now.Date)
            {
                repeating.LastRepeatDate = GetNextRepeatDate(repeating);
                counter++;
            }
            return counter;
        }

        /// <summary>
        /// A template is stopped and false returned when either prototype category is missing or
        /// deleted. The same happens when the next date falls after the date of RepeatUntil.
        /// </summary>
        private Boolean RepeatTransaction(RepeatingTransaction repeating, Boolean isComplete)
        {
            var sourceCategory = categoryService.Get(repeating.Prototype.SourceUid);
            var destinationCategory = categoryService.Get(repeating.Prototype.DestinationUidVer2);
            if(sourceCategory == null || sourceCategory.Deleted || destinationCategory == null || destinationCategory.Deleted)
            {
                Stop(repeating.Id);
                return false;
            }
            var lastDate = GetNextRepeatDate(repeating);
            repeating.LastRepeatDate = lastDate;

            if(lastDate.Date > repeating.RepeatUntil.Date)
            {
                Stop(repeating.Id);
                return false;
            }

            // The template is saved with its counter incremented before the new transaction, which
            // carries the same counter, date and parent id, is inserted.
            var transaction = transactionFactory.CreateBasedOn(repeating.Prototype);
            repeating.Counter++;
            repeating.Timestamp = dateTimeService.UtcTicks;
            repeatingRepository.Update(repeating);

            transaction.Counter = repeating.Counter;
            transaction.Date = repeating.LastRepeatDate;
            transaction.RepeatingParentId = repeating.Id;
            transaction.IsComplete = isComplete;
            transactionService.Insert(transaction);
            return true;
        }
        
        /// <summary>
        /// Day, Month and Year add Frequency units to the date part of LastRepeatDate. Week picks
        /// the first selected weekday later than LastRepeatDate in that week. If none is left, it
        /// takes the first selected day of the week Frequency weeks later. With no selected days,
        /// Week returns the current time. Any other period throws.
        /// </summary>
        private DateTime GetNextRepeatDate(RepeatingTransaction repeating)
        {
            var result = dateTimeService.Now.Date;
            var lastRepeatDate = repeating.LastRepeatDate;
            switch (repeating.Period)
            {
                case RepeatingPeriod.Day:     
                    result = lastRepeatDate.Date.AddDays(repeating.Frequency);
                    break;
                case RepeatingPeriod.Week:
                    if (!repeating.RepeatingDays.Any())
                        result = DateTime.Now;
                    else
                    {
                        var datesOfCurrentWeek = GetInvokeDatesForCurrentWeek(lastRepeatDate, repeating.RepeatingDays)
                                                    .Where(d => d.Date > lastRepeatDate);
                        if (!datesOfCurrentWeek.Any())
                            datesOfCurrentWeek = GetInvokeDatesForCurrentWeek(lastRepeatDate.AddDays(7 * repeating.Frequency), repeating.RepeatingDays);

                        result = datesOfCurrentWeek.First();
                    }
                    break;
                case RepeatingPeriod.Month:
                    result = lastRepeatDate.Date.AddMonths(repeating.Frequency);
                    break;
                case RepeatingPeriod.Year:
                    result = lastRepeatDate.Date.AddYears(repeating.Frequency);
                    break;
                default:
                    throw new NotImplementedException("Wrong RepeatingPeriod type");
            }

            return result;
        }

        /// <summary>
        /// Day i from DayOfWeekHelper.GetDaysInWeek is paired with StartOfWeek(date) plus i days.
        /// The helper's order must therefore begin on the same weekday as StartOfWeek.
        /// </summary>
        private List<DateTime> GetInvokeDatesForCurrentWeek(DateTime date, DayOfWeek[] daysToInvoke)
        {
            var datesToInvoke = new List<DateTime>();
            var startOfWeed = date.StartOfWeek();
            var daysOfCurrentWeek = DayOfWeekHelper.GetDaysInWeek();
            for (var i = 0; i < daysOfCurrentWeek.Length; i++)
            {
                var day = startOfWeed.AddDays(i);
                if(daysToInvoke.Contains(daysOfCurrentWeek[i]))
                    datesToInvoke.Add(day);
            }
            return datesToInvoke;
        }

        /// <summary>
        /// Refreshes the main screen and clears the sync flag.
        /// </summary>
        private void TransactionChanged()
        {
            eventBus.UpdateMainScreen();
            settingsService.AllChangesSynchronized = false;
        }

        /// <summary>
        /// Stops every template for the category; transactions it already generated are left in
        /// place.
        /// </summary>
        public void DeleteForCategory(string categoryUid)
        {
            var repeatings = repeatingRepository.GetRepeatingForCategory(categoryUid);
            foreach (var repeating in repeatings)
                Stop(repeating.Id);
        }
    }
}
