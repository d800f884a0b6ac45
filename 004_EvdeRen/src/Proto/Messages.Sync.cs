// Proto synchronization messages (SyncService.Sync): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    /// <summary>
    /// CategoryProto is a protobuf-net contract, and each ProtoMember number is that field's tag on
    /// the wire. Renumbering or reusing a tag breaks the exchange with any peer that already reads
    /// these tags. The scalars are nullable so that an unset field is left off the wire rather than
    /// sent as 0 or false.
    /// </summary>
    [ProtoContract]
    public class CategoryProto
    {
        /// <summary>
        /// The string fields stay null until a setter or the deserializer fills them. A null string
        /// is not written, which is how "absent" travels.
        /// </summary>
        [ProtoMember(1)] private string _uId;
        [ProtoMember(2)] private string _parentUId;
        [ProtoMember(3)] private string _name;
        [ProtoMember(4)] private int? _categoryType;
        [ProtoMember(5)] private string _icon;
        [ProtoMember(6)] private int? _order;
        [ProtoMember(7)] private string _currencyId;
        [ProtoMember(8)] private long? _createdDate;
        [ProtoMember(9)] private long? _goalClosedDate;
        [ProtoMember(10)] private bool? _goalClosed;
        [ProtoMember(11)] private double? _limitAmount;
        [ProtoMember(12)] private long? _createdTimestamp;
        [ProtoMember(13)] private long? _timestamp;
        [ProtoMember(14)] private bool? _deleted;
        [ProtoMember(15)] private bool? _deletedWithTransactions;
        [ProtoMember(16)] private bool? _exceptFromBalance;
        [ProtoMember(17)] private double? _currentAmount;
        /// <summary>
        /// The Builder below has no setter for _currentAmount or _calculatedAmount, so these fields
        /// only get values when a message is read from the wire.
        /// </summary>
        [ProtoMember(18)] private double? _calculatedAmount;

        /// <summary>
        /// String getters never return null: an absent _uId reads as "". Through this property, an
        /// id that was never sent cannot be told apart from one sent as an empty string.
        /// </summary>
        public string UId => _uId ?? "";
        public string ParentUId => _parentUId ?? "";
        public string Name => _name ?? "";
        /// <summary>
        /// Absent numbers and flags read as defaults: 0 for int and long, 0.0 for double, false for
        /// bool. For example, a message that arrived without tag 6 gives Order 0, the same as one
        /// that sent 0.
        /// </summary>
        public int CategoryType => _categoryType ?? default(int);
        public string Icon => _icon ?? "";
        public int Order => _order ?? default(int);
        public string CurrencyId => _currencyId ?? "";
        public long CreatedDate => _createdDate ?? default(long);
        public long GoalClosedDate => _goalClosedDate ?? default(long);
        /// <summary>
        /// HasGoalClosedDate is true whenever a value was set or received, even 0. It tells "no
        /// closing date" apart from GoalClosedDate returning 0 for a missing field.
        /// </summary>
        public bool HasGoalClosedDate => _goalClosedDate.HasValue;
        public bool GoalClosed => _goalClosed ?? default(bool);
        public double LimitAmount => _limitAmount ?? default(double);
        public long CreatedTimestamp => _createdTimestamp ?? default(long);
        public long Timestamp => _timestamp ?? default(long);
        public bool Deleted => _deleted ?? default(bool);
        public bool DeletedWithTransactions => _deletedWithTransactions ?? default(bool);
        public bool ExceptFromBalance => _exceptFromBalance ?? default(bool);
        public double CurrentAmount => _currentAmount ?? default(double);
        public double CalculatedAmount => _calculatedAmount ?? default(double);

        /// <summary>
        /// Each call returns a fresh Builder. Its setters write straight into that builder's
        /// Message instance and return the same builder, so calls can be chained.
        /// </summary>
        public static Builder CreateBuilder() => new Builder();

        /// <summary>
        /// Every setter stores its argument in the nullable field, which makes the field present
        /// even for 0, false or "". SetGoalClosedDate(0), for instance, makes HasGoalClosedDate
        /// true, while SetName(null) leaves the name absent.
        /// </summary>
        public class Builder : MessageBuilder<CategoryProto>
        {
            public Builder SetUId(string value) { Message._uId = value; return this; }
            public Builder SetParentUId(string value) { Message._parentUId = value; return this; }
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetCategoryType(int value) { Message._categoryType = value; return this; }
            public Builder SetIcon(string value) { Message._icon = value; return this; }
            public Builder SetOrder(int value) { Message._order = value; return this; }
            public Builder SetCurrencyId(string value) { Message._currencyId = value; return this; }
            public Builder SetCreatedDate(long value) { Message._createdDate = value; return this; }
            public Builder SetGoalClosedDate(long value) { Message._goalClosedDate = value; return this; }
            public Builder SetGoalClosed(bool value) { Message._goalClosed = value; return this; }
            public Builder SetLimitAmount(double value) { Message._limitAmount = value; return this; }
            public Builder SetCreatedTimestamp(long value) { Message._createdTimestamp = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
            public Builder SetDeletedWithTransactions(bool value) { Message._deletedWithTransactions = value; return this; }
            public Builder SetExceptFromBalance(bool value) { Message._exceptFromBalance = value; return this; }
        }
    }

    /// <summary>
    /// TransactionProto follows the same pattern with tags 1 to 25. Absent scalars read back
    /// through the getters as "", 0 or false.
    /// </summary>
    [ProtoContract]
    public class TransactionProto
    {
        [ProtoMember(1)] private string _uId;
        [ProtoMember(2)] private string _sourceUId;
        [ProtoMember(3)] private string _destinationUId;
        [ProtoMember(4)] private long? _date;
        [ProtoMember(5)] private int? _transactionType;
        [ProtoMember(6)] private bool? _virtual;
        [ProtoMember(7)] private string _note;
        [ProtoMember(8)] private double? _sourceAmount;
        [ProtoMember(9)] private double? _destinationAmount;
        [ProtoMember(10)] private double? _defaultAmount;
        [ProtoMember(11)] private int? _recuringType;
        [ProtoMember(12)] private string _recurringTransactionUId;
        [ProtoMember(13)] private long? _createdTimestamp;
        [ProtoMember(14)] private long? _timestamp;
        [ProtoMember(15)] private bool? _deleted;
        [ProtoMember(16)] private string _debtorCreditor;
        /// <summary>
        /// The repeated field starts as an empty list, so the getter never returns null and
        /// AddRange needs no check. protobuf-net adds received ids onto this list when it reads a
        /// message.
        /// </summary>
        [ProtoMember(17)] private List<string> _debtPaymentTransactionIds = new List<string>();
        [ProtoMember(18)] private long? _debtDeadLine;
        [ProtoMember(19)] private long? _debtPaymentDate;
        [ProtoMember(20)] private string _debtPaymentTransactionId;
        [ProtoMember(21)] private string _tagLine;
        [ProtoMember(22)] private string _destinationUIdVer2;
        [ProtoMember(23)] private string _repeatingParentId;
        [ProtoMember(24)] private bool? _isComplete;
        [ProtoMember(25)] private int? _counter;

        public string UId => _uId ?? "";
        public string SourceUId => _sourceUId ?? "";
        public string DestinationUId => _destinationUId ?? "";
        public long Date => _date ?? default(long);
        public int TransactionType => _transactionType ?? default(int);
        public bool Virtual => _virtual ?? default(bool);
        public string Note => _note ?? "";
        public double SourceAmount => _sourceAmount ?? default(double);
        public double DestinationAmount => _destinationAmount ?? default(double);
        public double DefaultAmount => _defaultAmount ?? default(double);
        public int RecuringType => _recuringType ?? default(int);
        public string RecurringTransactionUId => _recurringTransactionUId ?? "";
        public long CreatedTimestamp => _createdTimestamp ?? default(long);
        public long Timestamp => _timestamp ?? default(long);
        public bool Deleted => _deleted ?? default(bool);
        public string DebtorCreditor => _debtorCreditor ?? "";
        /// <summary>
        /// The getter returns the live list, not a copy. Adding or removing through this IList
        /// changes the message itself and what it serializes next.
        /// </summary>
        public IList<string> DebtPaymentTransactionIdsList => _debtPaymentTransactionIds;
        public long DebtDeadLine => _debtDeadLine ?? default(long);
        public long DebtPaymentDate => _debtPaymentDate ?? default(long);
        public string TagLine => _tagLine ?? "";
        public string DestinationUIdVer2 => _destinationUIdVer2 ?? "";
        public string RepeatingParentId => _repeatingParentId ?? "";
        public bool IsComplete => _isComplete ?? default(bool);
        /// <summary>
        /// HasIsComplete tells a flag that was set, true or false, apart from one never set.
        /// IsComplete alone returns false both when it is unset and when it is false.
        /// </summary>
        public bool HasIsComplete => _isComplete.HasValue;
        public int Counter => _counter ?? default(int);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TransactionProto>
        {
            public Builder SetUId(string value) { Message._uId = value; return this; }
            public Builder SetSourceUId(string value) { Message._sourceUId = value; return this; }
            public Builder SetDestinationUId(string value) { Message._destinationUId = value; return this; }
            public Builder SetDate(long value) { Message._date = value; return this; }
            public Builder SetTransactionType(int value) { Message._transactionType = value; return this; }
            public Builder SetVirtual(bool value) { Message._virtual = value; return this; }
            public Builder SetNote(string value) { Message._note = value; return this; }
            public Builder SetSourceAmount(double value) { Message._sourceAmount = value; return this; }
            public Builder SetDestinationAmount(double value) { Message._destinationAmount = value; return this; }
            public Builder SetDefaultAmount(double value) { Message._defaultAmount = value; return this; }
            public Builder SetRecuringType(int value) { Message._recuringType = value; return this; }
            public Builder SetRecurringTransactionUId(string value) { Message._recurringTransactionUId = value; return this; }
            public Builder SetCreatedTimestamp(long value) { Message._createdTimestamp = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
            public Builder SetDebtorCreditor(string value) { Message._debtorCreditor = value; return this; }
            /// <summary>
            /// AddRange appends rather than replaces: calling it with {"a"} and then {"b"} leaves
            /// {"a","b"}. A null argument makes List.AddRange throw ArgumentNullException.
            /// </summary>
            public Builder AddRangeDebtPaymentTransactionIds(IEnumerable<string> values) { Message._debtPaymentTransactionIds.AddRange(values); return this; }
            public Builder SetDebtDeadLine(long value) { Message._debtDeadLine = value; return this; }
            public Builder SetDebtPaymentDate(long value) { Message._debtPaymentDate = value; return this; }
            public Builder SetDebtPaymentTransactionId(string value) { Message._debtPaymentTransactionId = value; return this; }
            public Builder SetTagLine(string value) { Message._tagLine = value; return this; }
            public Builder SetDestinationUIdVer2(string value) { Message._destinationUIdVer2 = value; return this; }
            public Builder SetRepeatingParentId(string value) { Message._repeatingParentId = value; return this; }
            public Builder SetIsComplete(bool value) { Message._isComplete = value; return this; }
            public Builder SetCounter(int value) { Message._counter = value; return this; }
        }
    }

    /// <summary>
    /// TagProto uses its own tags 1 to 7 and spells its time field TimeStamp. The sync messages in
    /// this file carry TagNewProto lists, not this type.
    /// </summary>
    [ProtoContract]
    public class TagProto
    {
        [ProtoMember(1)] private string _uId;
        [ProtoMember(2)] private string _name;
        [ProtoMember(3)] private string _ownerUId;
        [ProtoMember(4)] private int? _order;
        [ProtoMember(5)] private bool? _isFavourite;
        [ProtoMember(6)] private long? _timeStamp;
        [ProtoMember(7)] private bool? _deleted;

        public string UId => _uId ?? "";
        public string Name => _name ?? "";
        public string OwnerUId => _ownerUId ?? "";
        public int Order => _order ?? default(int);
        public bool IsFavourite => _isFavourite ?? default(bool);
        public long TimeStamp => _timeStamp ?? default(long);
        public bool Deleted => _deleted ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TagProto>
        {
            public Builder SetUId(string value) { Message._uId = value; return this; }
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetOwnerUId(string value) { Message._ownerUId = value; return this; }
            public Builder SetOrder(int value) { Message._order = value; return this; }
            public Builder SetIsFavourite(bool value) { Message._isFavourite = value; return this; }
            public Builder SetTimeStamp(long value) { Message._timeStamp = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
        }
    }

    /// <summary>
    /// TagNewProto is the tag shape that SyncRequest (tag 14) and SyncResult (tag 4) carry. Its id
    /// property is Uid, spelled differently from UId in CategoryProto and TransactionProto.
    /// </summary>
    [ProtoContract]
    public class TagNewProto
    {
        [ProtoMember(1)] private string _uid;
        [ProtoMember(2)] private string _name;
        [ProtoMember(3)] private long? _timestamp;
        [ProtoMember(4)] private bool? _deleted;

        public string Uid => _uid ?? "";
        public string Name => _name ?? "";
        public long Timestamp => _timestamp ?? default(long);
        public bool Deleted => _deleted ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TagNewProto>
        {
            public Builder SetUid(string value) { Message._uid = value; return this; }
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
        }
    }

    /// <summary>
    /// A binding links one tag to one category by the id strings TagId and CategoryId.
    /// FavoriteOrder and FavoriteWeight read 0 when they were not sent.
    /// </summary>
    [ProtoContract]
    public class CategoryTagBindingProto
    {
        [ProtoMember(1)] private string _uid;
        [ProtoMember(2)] private string _tagId;
        [ProtoMember(3)] private string _categoryId;
        [ProtoMember(4)] private int? _favoriteOrder;
        [ProtoMember(5)] private int? _favoriteWeight;
        [ProtoMember(6)] private long? _timestamp;
        [ProtoMember(7)] private bool? _deleted;

        public string Uid => _uid ?? "";
        public string TagId => _tagId ?? "";
        public string CategoryId => _categoryId ?? "";
        public int FavoriteOrder => _favoriteOrder ?? default(int);
        public int FavoriteWeight => _favoriteWeight ?? default(int);
        public long Timestamp => _timestamp ?? default(long);
        public bool Deleted => _deleted ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CategoryTagBindingProto>
        {
            public Builder SetUid(string value) { Message._uid = value; return this; }
            public Builder SetTagId(string value) { Message._tagId = value; return this; }
            public Builder SetCategoryId(string value) { Message._categoryId = value; return this; }
            public Builder SetFavoriteOrder(int value) { Message._favoriteOrder = value; return this; }
            public Builder SetFavoriteWeight(int value) { Message._favoriteWeight = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
        }
    }

    /// <summary>
    /// TransactionJson and DaysJson travel as plain strings. This contract neither parses nor
    /// checks them, so their content is whatever the sender put in.
    /// </summary>
    [ProtoContract]
    public class RepeatingProto
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private int? _frequency;
        [ProtoMember(3)] private int? _counter;
        [ProtoMember(4)] private long? _timestamp;
        [ProtoMember(5)] private string _transactionJson;
        [ProtoMember(6)] private string _daysJson;
        [ProtoMember(7)] private int? _period;
        [ProtoMember(8)] private long? _lastRepeatDate;
        [ProtoMember(9)] private long? _repeatUntil;
        [ProtoMember(10)] private bool? _deleted;

        public string Id => _id ?? "";
        public int Frequency => _frequency ?? default(int);
        public int Counter => _counter ?? default(int);
        public long Timestamp => _timestamp ?? default(long);
        public string TransactionJson => _transactionJson ?? "";
        public string DaysJson => _daysJson ?? "";
        public int Period => _period ?? default(int);
        public long LastRepeatDate => _lastRepeatDate ?? default(long);
        public long RepeatUntil => _repeatUntil ?? default(long);
        public bool Deleted => _deleted ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RepeatingProto>
        {
            public Builder SetId(string value) { Message._id = value; return this; }
            public Builder SetFrequency(int value) { Message._frequency = value; return this; }
            public Builder SetCounter(int value) { Message._counter = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
            public Builder SetTransactionJson(string value) { Message._transactionJson = value; return this; }
            public Builder SetDaysJson(string value) { Message._daysJson = value; return this; }
            public Builder SetPeriod(int value) { Message._period = value; return this; }
            public Builder SetLastRepeatDate(long value) { Message._lastRepeatDate = value; return this; }
            public Builder SetRepeatUntil(long value) { Message._repeatUntil = value; return this; }
            public Builder SetDeleted(bool value) { Message._deleted = value; return this; }
        }
    }

    /// <summary>
    /// Every SettingsProto field has a Has property. This lets a reader tell "not sent" apart from
    /// a sent 0 or an empty currency, which the plain getters cannot do.
    /// </summary>
    [ProtoContract]
    public class SettingsProto
    {
        [ProtoMember(1)] private int? _durationOfPeriod;
        [ProtoMember(2)] private long? _periodStartsAt;
        [ProtoMember(3)] private string _defaultCurrency;

        public int DurationOfPeriod => _durationOfPeriod ?? default(int);
        public bool HasDurationOfPeriod => _durationOfPeriod.HasValue;
        public long PeriodStartsAt => _periodStartsAt ?? default(long);
        public bool HasPeriodStartsAt => _periodStartsAt.HasValue;
        public string DefaultCurrency => _defaultCurrency ?? "";
        /// <summary>
        /// HasDefaultCurrency tests the reference. SetDefaultCurrency("") therefore counts as
        /// present, even though DefaultCurrency reads "" just as it does when absent.
        /// </summary>
        public bool HasDefaultCurrency => _defaultCurrency != null;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SettingsProto>
        {
            public Builder SetDurationOfPeriod(int value) { Message._durationOfPeriod = value; return this; }
            public Builder SetPeriodStartsAt(long value) { Message._periodStartsAt = value; return this; }
            public Builder SetDefaultCurrency(string value) { Message._defaultCurrency = value; return this; }
        }
    }

    /// <summary>
    /// The Builder can set _version, _operatingSystem, the language, location and app version
    /// fields. Only SessionKey, LastSyncTimestamp, Settings and the lists have getters here.
    /// </summary>
    [ProtoContract]
    public class SyncRequest
    {
        [ProtoMember(1)] private string _sessionKey;
        [ProtoMember(2)] private int? _version;
        [ProtoMember(3)] private long? _lastSyncTimestamp;
        [ProtoMember(4)] private int? _operatingSystem;
        [ProtoMember(5)] private string _applicationLanguage;
        [ProtoMember(6)] private string _systemLanguage;
        [ProtoMember(7)] private string _city;
        [ProtoMember(8)] private string _country;
        [ProtoMember(9)] private string _location;
        [ProtoMember(10)] private string _appVersion;
        [ProtoMember(11)] private SettingsProto _settings;
        /// <summary>
        /// All five collections are created empty at construction, so the List getters and AddRange
        /// builders never meet null. An empty list is simply written as no entries.
        /// </summary>
        [ProtoMember(12)] private List<CategoryProto> _categories = new List<CategoryProto>();
        [ProtoMember(13)] private List<TransactionProto> _transactions = new List<TransactionProto>();
        [ProtoMember(14)] private List<TagNewProto> _tagsNew = new List<TagNewProto>();
        [ProtoMember(15)] private List<CategoryTagBindingProto> _categoryTagBinding = new List<CategoryTagBindingProto>();
        [ProtoMember(16)] private List<RepeatingProto> _repeatings = new List<RepeatingProto>();

        public string SessionKey => _sessionKey ?? "";
        public long LastSyncTimestamp => _lastSyncTimestamp ?? default(long);
        /// <summary>
        /// Settings has no fallback, unlike the other getters, and is null when absent. Check
        /// HasSettings before reading its fields.
        /// </summary>
        public SettingsProto Settings => _settings;
        public bool HasSettings => _settings != null;
        /// <summary>
        /// Like the other list getters, this returns the request's own list, so changes through it
        /// are sent.
        /// </summary>
        public IList<CategoryProto> CategoriesList => _categories;
        public IList<TransactionProto> TransactionsList => _transactions;
        public IList<TagNewProto> TagsNewList => _tagsNew;
        public IList<CategoryTagBindingProto> CategoryTagBindingList => _categoryTagBinding;
        public IList<RepeatingProto> RepeatingsList => _repeatings;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SyncRequest>
        {
            public Builder SetSessionKey(string value) { Message._sessionKey = value; return this; }
            public Builder SetVersion(int value) { Message._version = value; return this; }
            public Builder SetLastSyncTimestamp(long value) { Message._lastSyncTimestamp = value; return this; }
            public Builder SetOperatingSystem(int value) { Message._operatingSystem = value; return this; }
            public Builder SetApplicationLanguage(string value) { Message._applicationLanguage = value; return this; }
            public Builder SetSystemLanguage(string value) { Message._systemLanguage = value; return this; }
            public Builder SetCity(string value) { Message._city = value; return this; }
            public Builder SetCountry(string value) { Message._country = value; return this; }
            public Builder SetLocation(string value) { Message._location = value; return this; }
            public Builder SetAppVersion(string value) { Message._appVersion = value; return this; }
            public Builder AddRangeCategories(IEnumerable<CategoryProto> values) { Message._categories.AddRange(values); return this; }
            public Builder AddRangeTransactions(IEnumerable<TransactionProto> values) { Message._transactions.AddRange(values); return this; }
            public Builder AddRangeTagsNew(IEnumerable<TagNewProto> values) { Message._tagsNew.AddRange(values); return this; }
            public Builder AddRangeCategoryTagBinding(IEnumerable<CategoryTagBindingProto> values) { Message._categoryTagBinding.AddRange(values); return this; }
            public Builder AddRangeRepeatings(IEnumerable<RepeatingProto> values) { Message._repeatings.AddRange(values); return this; }
            /// <summary>
            /// Settings on the builder is a property, not a Set method, and it stores the
            /// reference. Changing that SettingsProto after assigning it also changes the request.
            /// </summary>
            public SettingsProto Settings { get => Message._settings; set => Message._settings = value; }
        }
    }

    /// <summary>
    /// SyncResult implements IOperationResult. ServiceClientBase.Invoke uses that to copy Result
    /// into the completed event args instead of assuming OK.
    /// </summary>
    [ProtoContract]
    public class SyncResult : IOperationResult
    {
        /// <summary>
        /// The tag order differs from SyncRequest: here repeatings are 5 and bindings 6, whereas
        /// the request uses 16 and 15.
        /// </summary>
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<CategoryProto> _categories = new List<CategoryProto>();
        [ProtoMember(3)] private List<TransactionProto> _transactions = new List<TransactionProto>();
        [ProtoMember(4)] private List<TagNewProto> _tagsNew = new List<TagNewProto>();
        [ProtoMember(5)] private List<RepeatingProto> _repeatings = new List<RepeatingProto>();
        [ProtoMember(6)] private List<CategoryTagBindingProto> _categoryTagBinding = new List<CategoryTagBindingProto>();
        /// <summary>
        /// Both messages carry LastSyncTimestamp: the request sends it as tag 3 and the result
        /// returns it as tag 7.
        /// </summary>
        [ProtoMember(7)] private long? _lastSyncTimestamp;
        [ProtoMember(8)] private SettingsProto _settings;

        /// <summary>
        /// A result that arrived without tag 1 reads as default(Result).
        /// </summary>
        public Result Result => _result ?? default(Result);
        public IList<CategoryProto> CategoriesList => _categories;
        public IList<TransactionProto> TransactionsList => _transactions;
        public IList<TagNewProto> TagsNewList => _tagsNew;
        public IList<RepeatingProto> RepeatingsList => _repeatings;
        public IList<CategoryTagBindingProto> CategoryTagBindingList => _categoryTagBinding;
        public long LastSyncTimestamp => _lastSyncTimestamp ?? default(long);
        public SettingsProto Settings => _settings;
        public bool HasSettings => _settings != null;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SyncResult>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            /// <summary>
            /// Like the request builder, these AddRange methods append to the lists already held,
            /// so repeated calls accumulate.
            /// </summary>
            public Builder AddRangeCategories(IEnumerable<CategoryProto> values) { Message._categories.AddRange(values); return this; }
            public Builder AddRangeTransactions(IEnumerable<TransactionProto> values) { Message._transactions.AddRange(values); return this; }
            public Builder AddRangeTagsNew(IEnumerable<TagNewProto> values) { Message._tagsNew.AddRange(values); return this; }
            public Builder AddRangeRepeatings(IEnumerable<RepeatingProto> values) { Message._repeatings.AddRange(values); return this; }
            public Builder AddRangeCategoryTagBinding(IEnumerable<CategoryTagBindingProto> values) { Message._categoryTagBinding.AddRange(values); return this; }
            public Builder SetLastSyncTimestamp(long value) { Message._lastSyncTimestamp = value; return this; }
            /// <summary>
            /// SetSettings stores the reference without copying. Passing null leaves HasSettings
            /// false.
            /// </summary>
            public Builder SetSettings(SettingsProto value) { Message._settings = value; return this; }
        }
    }
}
