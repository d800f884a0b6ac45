// Proto synchronization messages (SyncService.Sync): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    [ProtoContract]
    public class CategoryProto
    {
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
        [ProtoMember(18)] private double? _calculatedAmount;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CategoryProto>
        {
        }
    }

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
        [ProtoMember(17)] private List<string> _debtPaymentTransactionIds = new List<string>();
        [ProtoMember(18)] private long? _debtDeadLine;
        [ProtoMember(19)] private long? _debtPaymentDate;
        [ProtoMember(20)] private string _debtPaymentTransactionId;
        [ProtoMember(21)] private string _tagLine;
        [ProtoMember(22)] private string _destinationUIdVer2;
        [ProtoMember(23)] private string _repeatingParentId;
        [ProtoMember(24)] private bool? _isComplete;
        [ProtoMember(25)] private int? _counter;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TransactionProto>
        {
        }
    }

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


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TagProto>
        {
        }
    }

    [ProtoContract]
    public class TagNewProto
    {
        [ProtoMember(1)] private string _uid;
        [ProtoMember(2)] private string _name;
        [ProtoMember(3)] private long? _timestamp;
        [ProtoMember(4)] private bool? _deleted;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<TagNewProto>
        {
        }
    }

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


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CategoryTagBindingProto>
        {
        }
    }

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


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RepeatingProto>
        {
        }
    }

    [ProtoContract]
    public class SettingsProto
    {
        [ProtoMember(1)] private int? _durationOfPeriod;
        [ProtoMember(2)] private long? _periodStartsAt;
        [ProtoMember(3)] private string _defaultCurrency;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SettingsProto>
        {
        }
    }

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
        [ProtoMember(12)] private List<CategoryProto> _categories = new List<CategoryProto>();
        [ProtoMember(13)] private List<TransactionProto> _transactions = new List<TransactionProto>();
        [ProtoMember(14)] private List<TagNewProto> _tagsNew = new List<TagNewProto>();
        [ProtoMember(15)] private List<CategoryTagBindingProto> _categoryTagBinding = new List<CategoryTagBindingProto>();
        [ProtoMember(16)] private List<RepeatingProto> _repeatings = new List<RepeatingProto>();

        public SettingsProto Settings => _settings;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SyncRequest>
        {
            public SettingsProto Settings { get => Message._settings; set => Message._settings = value; }
        }
    }

    [ProtoContract]
    public class SyncResult : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<CategoryProto> _categories = new List<CategoryProto>();
        [ProtoMember(3)] private List<TransactionProto> _transactions = new List<TransactionProto>();
        [ProtoMember(4)] private List<TagNewProto> _tagsNew = new List<TagNewProto>();
        [ProtoMember(5)] private List<RepeatingProto> _repeatings = new List<RepeatingProto>();
        [ProtoMember(6)] private List<CategoryTagBindingProto> _categoryTagBinding = new List<CategoryTagBindingProto>();
        [ProtoMember(7)] private long? _lastSyncTimestamp;
        [ProtoMember(8)] private SettingsProto _settings;

        public Result Result => _result ?? default(Result);
        public SettingsProto Settings => _settings;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SyncResult>
        {
        }
    }
}
