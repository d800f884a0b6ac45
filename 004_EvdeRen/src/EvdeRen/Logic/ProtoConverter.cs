/*
 * Converts between the app's data objects and protocol buffer messages in both directions for
 * categories, transactions, tags, category-tag bindings, repeating transactions and expense
 * figures, and one way from feed cards. Each ToProto fills a message builder field by field,
 * setting optional strings only when they are non-empty, storing dates as DateTime ticks, decimals
 * as doubles and enums as ints. It finishes with BuildPartial, which skips the required-field
 * check that Build performs. Each ToObject reverses the mapping, rebuilding dates from ticks. The
 * injected date service is read in just one place: when a transaction message has no completion
 * flag.
 */
using System;
using System.Linq;
using Evderen.Services.CommonLogic.Enums;
using EvdeRen.Data;
using Google.ProtocolBuffers;
using Services.CommonLogic.Common;

namespace EvdeRen.Logic
{
    using Proto;

    public class ProtoConverter : IProtoConverter
    {
        /// <summary>
        /// Consulted only in the transaction ToObject, to decide completion for messages that lack
        /// an IsComplete field.
        /// </summary>
        private readonly IDateTimeService dateTimeService;

        public ProtoConverter(IDateTimeService dateTimeService)
        {
            this.dateTimeService = dateTimeService;
        }

        #region Category

        public CategoryProto ToProto(Data.Category category)
        {
            // ParentUid and Icon are optional: when null or empty they are left unset on the
            // message rather than written as empty strings.
            CategoryProto.Builder builder = CategoryProto.CreateBuilder();

            builder.SetUId(category.Uid);
            if (!string.IsNullOrEmpty(category.ParentUid))
                builder.SetParentUId(category.ParentUid);
            builder.SetName(category.Name);
            builder.SetCategoryType((int)category.CategoryType);
            if (!string.IsNullOrEmpty(category.Icon))
                builder.SetIcon(category.Icon);
            builder.SetOrder(category.Order);
            builder.SetCurrencyId(category.CurrencyId);
            // Dates travel as Ticks (100-nanosecond units since 0001-01-01), so DateTime.Kind is
            // not carried across.
            builder.SetCreatedDate(category.CreatedDate.Ticks);
            builder.SetGoalClosedDate(category.GoalClosedDate.Ticks);
            builder.SetGoalClosed(category.GoalClosed);
            // Converting decimal to double can lose digits beyond what a double holds, so a round
            // trip may not return the exact decimal.
            builder.SetLimitAmount((double)category.LimitAmount);
            builder.SetCreatedTimestamp(category.CreatedTimestamp);
            builder.SetTimestamp(category.Timestamp);
            builder.SetDeleted(category.Deleted);
            builder.SetDeletedWithTransactions(category.DeletedWithTransactions);
            builder.SetExceptFromBalance(category.ExceptFromBalance);

            return builder.BuildPartial();
        }

        /// <summary>
        /// Amount is zeroed and Free forced to true instead of being read from the message.
        /// CurrentAmount and CalculatedAmount are read although ToProto never writes them.
        /// CreatedDate is rebuilt with Unspecified kind, while GoalClosedDate is Local.
        /// GoalClosedDate falls back to the current time only for messages missing that field;
        /// messages from ToProto always carry it.
        /// </summary>
        public Data.Category ToObject(CategoryProto catProto)
        {
            var cat = new Data.Category
            {
                Uid = catProto.UId,
                ParentUid = catProto.ParentUId,
                Name = catProto.Name,
                CategoryType = (CategoryType)catProto.CategoryType,
                Icon = catProto.Icon,
                Order = catProto.Order,
                CurrencyId = catProto.CurrencyId,
                CreatedDate = new DateTime(catProto.CreatedDate),
                GoalClosed = catProto.GoalClosed,
                GoalClosedDate = catProto.HasGoalClosedDate
                    ? new DateTime(catProto.GoalClosedDate, DateTimeKind.Local)
                    : DateTime.Now,
                Amount = 0,
                LimitAmount = (decimal)catProto.LimitAmount,
                CreatedTimestamp = catProto.CreatedTimestamp,
                Timestamp = catProto.Timestamp,
                Deleted = catProto.Deleted,
                DeletedWithTransactions = catProto.DeletedWithTransactions,
                ExceptFromBalance = catProto.ExceptFromBalance,
                Free = true,
                CurrentAmount = (decimal)catProto.CurrentAmount,
                CalculatedAmount = (decimal)catProto.CalculatedAmount
            };
            return cat;
        }

        #endregion Category

        #region Transaction

        /// <summary>
        /// Preconditions: DebtPaymentTransactionIds must be non-null because Any() is called on it,
        /// and IsComplete must hold a value because Nullable.Value throws InvalidOperationException
        /// when it is null.
        /// </summary>
        public TransactionProto ToProto(Data.Transaction transaction)
        {
            TransactionProto.Builder builder = TransactionProto.CreateBuilder();

            builder.SetUId(transaction.Uid);
            builder.SetSourceUId(transaction.SourceUid);
            // A null destination is written as "", so this field is always present in the message.
            builder.SetDestinationUId(transaction.DestinationUid ?? "");
            builder.SetDate(transaction.Date.Ticks);
            builder.SetTransactionType((int)transaction.TransactionType);
            builder.SetVirtual(transaction.Virtual);
            if (!string.IsNullOrEmpty(transaction.Note))
                builder.SetNote(transaction.Note);
            builder.SetSourceAmount((double)transaction.SourceAmount);
            builder.SetDestinationAmount((double)transaction.DestinationAmount);
            builder.SetDefaultAmount((double)transaction.DefaultAmount);
            builder.SetRecuringType((int)transaction.RecurringType);
            if (!string.IsNullOrEmpty(transaction.RecurringTransactionUid))
                builder.SetRecurringTransactionUId(transaction.RecurringTransactionUid);
            builder.SetCreatedTimestamp(transaction.CreatedTimestamp);
            builder.SetTimestamp(transaction.Timestamp);
            builder.SetDeleted(transaction.Deleted);

            if (!string.IsNullOrEmpty(transaction.DebtorCreditor))
                builder.SetDebtorCreditor(transaction.DebtorCreditor);
            // Ids are added only when the collection is non-empty; an empty list and no list
            // encode the same way.
            if (transaction.DebtPaymentTransactionIds.Any())
                builder.AddRangeDebtPaymentTransactionIds(transaction.DebtPaymentTransactionIds);
            builder.SetDebtDeadLine(transaction.DebtDeadLine.Ticks);
            builder.SetDebtPaymentDate(transaction.DebtPaymentDate.Ticks);
            if (!string.IsNullOrEmpty(transaction.DebtPaymentTransactionId))
                builder.SetDebtPaymentTransactionId(transaction.DebtPaymentTransactionId);
            if (!string.IsNullOrEmpty(transaction.TagLine))
                builder.SetTagLine(transaction.TagLine);

            if (!string.IsNullOrEmpty(transaction.DestinationUidVer2))
                builder.SetDestinationUIdVer2(transaction.DestinationUidVer2);

            if (!string.IsNullOrEmpty(transaction.RepeatingParentId))
                builder.SetRepeatingParentId(transaction.RepeatingParentId);

            // The completion flag is always written here, so messages from this method always
            // reach the stored-flag branch in ToObject.
            builder.SetIsComplete(transaction.IsComplete.Value);
            builder.SetCounter(transaction.Counter);
            return builder.BuildPartial();
        }

        /// <summary>
        /// All dates are rebuilt with Local kind from the stored ticks. The repeated-id list from
        /// the message is assigned as is, not copied into a new collection.
        /// </summary>
        public Data.Transaction ToObject(TransactionProto transProto)
        {
            var transaction = new Data.Transaction
            {
                Uid = transProto.UId,
                SourceUid = transProto.SourceUId,
                DestinationUid = transProto.DestinationUId,
                Date = new DateTime(transProto.Date, DateTimeKind.Local),
                TransactionType = (TransactionType)transProto.TransactionType,
                Virtual = transProto.Virtual,
                Note = transProto.Note,
                SourceAmount = (decimal)transProto.SourceAmount,
                DestinationAmount = (decimal)transProto.DestinationAmount,
                DefaultAmount = (decimal)transProto.DefaultAmount,
                RecurringType = (RecurringType)transProto.RecuringType,
                RecurringTransactionUid = transProto.RecurringTransactionUId,
                CreatedTimestamp = transProto.CreatedTimestamp,
                Timestamp = transProto.Timestamp,
                Deleted = transProto.Deleted,
                DebtorCreditor = transProto.DebtorCreditor,
                DebtDeadLine = new DateTime(transProto.DebtDeadLine, DateTimeKind.Local),
                DebtPaymentDate = new DateTime(transProto.DebtPaymentDate, DateTimeKind.Local),
                DebtPaymentTransactionIds = transProto.DebtPaymentTransactionIdsList,
                TagLine = transProto.TagLine,
                DestinationUidVer2 = transProto.DestinationUIdVer2,
                RepeatingParentId = transProto.RepeatingParentId,
                Counter = transProto.Counter
            };

            // Only the calendar day is compared, not the time of day. Example: a non-template
            // operation dated the 10th, read on the 12th, gives true. The same operation dated the
            // 15th gives false. Any operation with a RepeatingParentId gives false whatever its
            // date.
            if (!transProto.HasIsComplete) {
                // если свойство "когда то выполнено" не установленно
                // считаем что финансовая операция выполнена если она не
                // является шалоном и дата операции <= текущей даты
                transaction.IsComplete = string.IsNullOrEmpty(transaction.RepeatingParentId) &&
                    transaction.Date.Date <= dateTimeService.Now.Date;
            }
            else {
                transaction.IsComplete = transProto.IsComplete;
            }

            return transaction;
        }

        #endregion Transaction

        #region Tag

        /// <summary>
        /// Copies every tag field without condition; unlike the category and transaction mappings,
        /// there are no optional-field checks or defaults in either direction.
        /// </summary>
        public TagProto ToProto(Data.Tags.Tag tag)
        {
            TagProto.Builder builder = TagProto.CreateBuilder();

            builder.SetUId(tag.UId);
            builder.SetName(tag.Name);
            builder.SetOwnerUId(tag.OwnerUId);
            builder.SetOrder(tag.Order);
            builder.SetIsFavourite(tag.IsFavourite);
            builder.SetTimeStamp(tag.TimeStamp);
            builder.SetDeleted(tag.Deleted);

            return builder.BuildPartial();
        }

        public Data.Tags.Tag ToObject(TagProto proto)
        {
            return new Data.Tags.Tag
            {
                UId = proto.UId,
                Name = proto.Name,
                OwnerUId = proto.OwnerUId,
                Order = proto.Order,
                IsFavourite = proto.IsFavourite,
                TimeStamp = proto.TimeStamp,
                Deleted = proto.Deleted
            };
        }

        #endregion Tag

        #region TagNew

        /// <summary>
        /// Carries only id, name, timestamp and the deleted flag.
        /// </summary>
        public TagNewProto ToProto(Data.Tags.TagNew tag)
        {
            TagNewProto.Builder builder = TagNewProto.CreateBuilder();

            builder.SetUid(tag.Uid);
            builder.SetName(tag.Name);
            builder.SetTimestamp(tag.Timestamp);
            builder.SetDeleted(tag.Deleted);

            return builder.BuildPartial();
        }

        public Data.Tags.TagNew ToObject(TagNewProto proto)
        {
            return new Data.Tags.TagNew
            {
                Uid = proto.Uid,
                Name = proto.Name,
                Timestamp = proto.Timestamp,
                Deleted = proto.Deleted
            };
        }

        #endregion TagNew

        #region CategoryTagBinding

        /// <summary>
        /// Links a tag to a category by their ids, together with the favorite ordering and weight;
        /// a straight copy in both directions.
        /// </summary>
        public CategoryTagBindingProto ToProto(Data.Tags.CategoryTagBinding bind)
        {
            CategoryTagBindingProto.Builder builder = CategoryTagBindingProto.CreateBuilder();

            builder.SetUid(bind.Uid);
            builder.SetTagId(bind.TagId);
            builder.SetCategoryId(bind.CategoryId);
            builder.SetFavoriteOrder(bind.FavoriteOrder);
            builder.SetFavoriteWeight(bind.FavoriteWeight);
            builder.SetTimestamp(bind.Timestamp);
            builder.SetDeleted(bind.Deleted);

            return builder.BuildPartial();
        }

        public Data.Tags.CategoryTagBinding ToObject(CategoryTagBindingProto proto)
        {
            return new Data.Tags.CategoryTagBinding
            {
                Uid = proto.Uid,
                TagId = proto.TagId,
                CategoryId = proto.CategoryId,
                FavoriteOrder = proto.FavoriteOrder,
                FavoriteWeight = proto.FavoriteWeight,
                Timestamp = proto.Timestamp,
                Deleted = proto.Deleted
            };
        }

        #endregion CategoryTagBinding

        #region Repeating

        /// <summary>
        /// TransactionJson and DaysJson are passed through as opaque strings and never parsed here.
        /// Period is stored as its int value, and both dates as ticks.
        /// </summary>
        public RepeatingProto ToProto(Data.Transactions.RepeatingTransactions.RepeatingTransaction repeating)
        {
            RepeatingProto.Builder builder = RepeatingProto.CreateBuilder();

            builder.SetId(repeating.Id);
            builder.SetFrequency(repeating.Frequency);
            builder.SetCounter(repeating.Counter);
            builder.SetTimestamp(repeating.Timestamp);
            builder.SetTransactionJson(repeating.TransactionJson);
            builder.SetDaysJson(repeating.DaysJson);
            builder.SetPeriod((int)repeating.Period);
            builder.SetLastRepeatDate(repeating.LastRepeatDate.Ticks);
            builder.SetRepeatUntil(repeating.RepeatUntil.Ticks);
            builder.SetDeleted(repeating.Deleted);

            return builder.BuildPartial();
        }

        /// <summary>
        /// Casting the int back to the period enum does not validate it, so an unknown number is
        /// kept as an undefined enum value.
        /// </summary>
        public Data.Transactions.RepeatingTransactions.RepeatingTransaction ToObject(RepeatingProto proto)
        {
            return new Data.Transactions.RepeatingTransactions.RepeatingTransaction
            {
                Id = proto.Id,
                Counter = proto.Counter,
                DaysJson = proto.DaysJson,
                Frequency = proto.Frequency,
                LastRepeatDate = new DateTime(proto.LastRepeatDate, DateTimeKind.Local),
                Timestamp = proto.Timestamp,
                RepeatUntil = new DateTime(proto.RepeatUntil, DateTimeKind.Local),
                TransactionJson = proto.TransactionJson,
                Period = (Data.Transactions.RepeatingTransactions.RepeatingPeriod)proto.Period,
                Deleted = proto.Deleted
            };
        }

        #endregion Repeating

        #region Feed

        /// <summary>
        /// Read-only mapping: every optional card field that is absent becomes a non-null default,
        /// namely an empty string for text, an empty byte array for images, 0 for priority and
        /// Android for the platform. Callers therefore never see null for these fields.
        /// </summary>
        public Data.Feed.FeedSnippet ToFeedSnippet(CardProto proto)
        {
            return new Data.Feed.FeedSnippet
            {
                UId = proto.UId,
                Subject = proto.Subject,
                Type = (Data.Feed.FeedSnippetType)proto.Type,
                IsDeleted = proto.IsDeleted,
                Title = proto.HasTitle ? proto.Title : string.Empty,
                Description = proto.HasDescription ? proto.Description : string.Empty,
                ActionTitle = proto.HasActionTitle ? proto.ActionTitle : string.Empty,
                ActionLink = proto.HasActionLink ? proto.ActionLink : string.Empty,
                Icon = proto.HasIcon ? proto.Icon.ToByteArray() : new byte[0],
                BodyPicture = proto.HasBodyPicture ? proto.BodyPicture.ToByteArray() : new byte[0],
                Priority = proto.HasPriority ? proto.Priority : 0,
                Platform = (CardPlatform)(proto.HasCardPlatform ? proto.CardPlatform : (int)CardPlatform.Android)
            };
        }

        #endregion Feed

        /// <summary>
        /// Carries only the name and value of an expense figure; there is no reverse mapping.
        /// </summary>
        public ExpenseProto ToProto(global::Logic.FinanceAnalytics.FinanceAnalyticExpenseModel model)
        {
            return ExpenseProto.CreateBuilder()
                .SetName(model.Name)
                .SetValue(model.Value)
                .BuildPartial();
        }
    }
}
