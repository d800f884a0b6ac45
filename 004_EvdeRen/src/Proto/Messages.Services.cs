// Proto messages of the smaller services (currency, partners, cards, remote config, web gift, invites, finance analytics, e-mails): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using Google.ProtocolBuffers;
using ProtoBuf;

namespace Proto
{
    /// <summary>
    /// Has no getter; the timestamp is only set and sent.
    /// </summary>
    [ProtoContract]
    public class CurrencyRequest
    {
        /// <summary>
        /// Stays null until SetTimeStamp is called, so a request built without a timestamp carries
        /// no field 1.
        /// </summary>
        [ProtoMember(1)] private long? _timeStamp;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyRequest>
        {
            public Builder SetTimeStamp(long value) { Message._timeStamp = value; return this; }
        }
    }

    [ProtoContract]
    public class CurrencyProto
    {
        [ProtoMember(1)] private string _currencyId;
        /// <summary>
        /// An absent value reads as 0.0, which cannot be told apart from a currency that was sent
        /// with a value of zero.
        /// </summary>
        [ProtoMember(2)] private double? _value;

        public string CurrencyId => _currencyId ?? "";
        public double Value => _value ?? default(double);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyProto>
        {
            public Builder SetCurrencyId(string value) { Message._currencyId = value; return this; }
            public Builder SetValue(double value) { Message._value = value; return this; }
        }
    }

    [ProtoContract]
    public class CurrencyResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// The field initializer starts the list empty, so CurrenciesList is not null for a message
        /// created through the builder. The getter returns the live list, so adding to or removing
        /// from it changes the message itself.
        /// </summary>
        [ProtoMember(2)] private List<CurrencyProto> _currencies = new List<CurrencyProto>();

        public Result Result => _result ?? default(Result);
        public IList<CurrencyProto> CurrenciesList => _currencies;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            /// <summary>
            /// AddRange appends rather than replaces. Two calls with the same three currencies
            /// leave six entries, duplicates included. A null sequence makes List.AddRange throw
            /// ArgumentNullException.
            /// </summary>
            public Builder AddRangeCurrencies(IEnumerable<CurrencyProto> values) { Message._currencies.AddRange(values); return this; }
        }
    }

    [ProtoContract]
    public class PartnersAvailabilityRequest
    {
        [ProtoMember(1)] private string _city;

        public string City => _city ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnersAvailabilityRequest>
        {
            public Builder SetCity(string value) { Message._city = value; return this; }
        }
    }

    [ProtoContract]
    public class PartnerAvailabilityProto
    {
        [ProtoMember(1)] private string _partner;
        /// <summary>
        /// When this flag is absent it reads as false, so a partner entry without it looks
        /// unavailable.
        /// </summary>
        [ProtoMember(2)] private bool? _isAvailibale;

        public string Partner => _partner ?? "";
        public bool IsAvailibale => _isAvailibale ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnerAvailabilityProto>
        {
            public Builder SetPartner(string value) { Message._partner = value; return this; }
            public Builder SetIsAvailibale(bool value) { Message._isAvailibale = value; return this; }
        }
    }

    [ProtoContract]
    public class PartnersAvailabilityResponse
    {
        /// <summary>
        /// Typed as API.Status rather than Result, and the class does not implement
        /// IOperationResult. If field 1 is absent, Result reads default(API.Status), which is
        /// Status.OK because OK is 0; a missing status therefore looks like success.
        /// </summary>
        [ProtoMember(1)] private API.Status? _result;
        [ProtoMember(2)] private List<PartnerAvailabilityProto> _partnersAvailability = new List<PartnerAvailabilityProto>();

        public API.Status Result => _result ?? default(API.Status);
        public IList<PartnerAvailabilityProto> PartnersAvailabilityList => _partnersAvailability;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnersAvailabilityResponse>
        {
            public Builder SetResult(API.Status value) { Message._result = value; return this; }
            public Builder AddRangePartnersAvailability(IEnumerable<PartnerAvailabilityProto> values) { Message._partnersAvailability.AddRange(values); return this; }
        }
    }

    /// <summary>
    /// The builder has no setters for IsDeleted, Icon or BodyPicture, so those three fields are
    /// filled only when a card is deserialized.
    /// </summary>
    [ProtoContract]
    public class CardProto
    {
        [ProtoMember(1)] private string _uId;
        [ProtoMember(2)] private string _subject;
        [ProtoMember(3)] private int? _type;
        [ProtoMember(4)] private bool? _isDeleted;
        [ProtoMember(5)] private string _title;
        [ProtoMember(6)] private string _description;
        [ProtoMember(7)] private string _actionTitle;
        [ProtoMember(8)] private string _actionLink;
        /// <summary>
        /// Image bytes go on the wire as protobuf bytes fields. The arrays stay null when the field
        /// was not received.
        /// </summary>
        [ProtoMember(9)] private byte[] _icon;
        [ProtoMember(10)] private byte[] _bodyPicture;
        [ProtoMember(11)] private int? _priority;
        [ProtoMember(12)] private int? _cardPlatform;

        public string UId => _uId ?? "";
        public string Subject => _subject ?? "";
        public int Type => _type ?? default(int);
        public bool IsDeleted => _isDeleted ?? default(bool);
        public string Title => _title ?? "";
        /// <summary>
        /// Each string Has property tests for null. A title sent as "" reports HasTitle true, while
        /// an absent title reports false, even though Title reads "" in both cases.
        /// </summary>
        public bool HasTitle => _title != null;
        public string Description => _description ?? "";
        public bool HasDescription => _description != null;
        public string ActionTitle => _actionTitle ?? "";
        public bool HasActionTitle => _actionTitle != null;
        public string ActionLink => _actionLink ?? "";
        public bool HasActionLink => _actionLink != null;
        /// <summary>
        /// ByteString.CopyFrom copies the stored array on every read. Each access allocates a fresh
        /// copy, and changes to that copy never reach the message. Test HasIcon first, because an
        /// image that was never received has no array behind it.
        /// </summary>
        public ByteString Icon => ByteString.CopyFrom(_icon);
        public bool HasIcon => _icon != null;
        public ByteString BodyPicture => ByteString.CopyFrom(_bodyPicture);
        public bool HasBodyPicture => _bodyPicture != null;
        public int Priority => _priority ?? default(int);
        /// <summary>
        /// HasValue separates a priority received as 0 from no priority at all. Type and IsDeleted
        /// have no Has property, so a missing value reads the same as 0 or false.
        /// </summary>
        public bool HasPriority => _priority.HasValue;
        public int CardPlatform => _cardPlatform ?? default(int);
        public bool HasCardPlatform => _cardPlatform.HasValue;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardProto>
        {
            public Builder SetUId(string value) { Message._uId = value; return this; }
            public Builder SetSubject(string value) { Message._subject = value; return this; }
            public Builder SetType(int value) { Message._type = value; return this; }
            public Builder SetTitle(string value) { Message._title = value; return this; }
            public Builder SetDescription(string value) { Message._description = value; return this; }
            public Builder SetActionTitle(string value) { Message._actionTitle = value; return this; }
            public Builder SetActionLink(string value) { Message._actionLink = value; return this; }
            public Builder SetPriority(int value) { Message._priority = value; return this; }
            public Builder SetCardPlatform(int value) { Message._cardPlatform = value; return this; }
        }
    }

    [ProtoContract]
    public class CardsRequest
    {
        [ProtoMember(1)] private long? _lastServerTimestamp;
        [ProtoMember(2)] private string _language;
        /// <summary>
        /// Repeated ints without IsPacked, so protobuf-net writes each element under its own tag
        /// instead of as one packed block.
        /// </summary>
        [ProtoMember(3)] private List<int> _cardTypes = new List<int>();
        [ProtoMember(4)] private List<int> _cardPlatform = new List<int>();

        /// <summary>
        /// A request built without SetLastServerTimestamp reads 0 here and sends no field 1.
        /// </summary>
        public long LastServerTimestamp => _lastServerTimestamp ?? default(long);
        public string Language => _language ?? "";
        public IList<int> CardTypesList => _cardTypes;
        public IList<int> CardPlatformList => _cardPlatform;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardsRequest>
        {
            public Builder SetLastServerTimestamp(long value) { Message._lastServerTimestamp = value; return this; }
            public Builder SetLanguage(string value) { Message._language = value; return this; }
            public Builder AddRangeCardTypes(IEnumerable<int> values) { Message._cardTypes.AddRange(values); return this; }
            public Builder AddRangeCardPlatform(IEnumerable<int> values) { Message._cardPlatform.AddRange(values); return this; }
        }
    }

    [ProtoContract]
    public class CardsResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// Starts as an empty list, so a response that arrives with no cards gives an empty
        /// CardsList rather than null.
        /// </summary>
        [ProtoMember(2)] private List<CardProto> _cards = new List<CardProto>();
        [ProtoMember(3)] private long? _serverTimeStamp;

        public Result Result => _result ?? default(Result);
        public IList<CardProto> CardsList => _cards;
        /// <summary>
        /// Reads 0 when the server sends no timestamp, the same value as an unset
        /// LastServerTimestamp.
        /// </summary>
        public long ServerTimeStamp => _serverTimeStamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardsResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder AddRangeCards(IEnumerable<CardProto> values) { Message._cards.AddRange(values); return this; }
            public Builder SetServerTimeStamp(long value) { Message._serverTimeStamp = value; return this; }
        }
    }

    [ProtoContract]
    public class GetRemoteConfigRequest
    {
        /// <summary>
        /// Stays null until SetTimestamp is called; the getter then reads 0.
        /// </summary>
        [ProtoMember(1)] private long? _timestamp;

        public long Timestamp => _timestamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetRemoteConfigRequest>
        {
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }

    [ProtoContract]
    public class RemoteSettingProto
    {
        [ProtoMember(1)] private string _name;
        [ProtoMember(2)] private string _value;

        /// <summary>
        /// Both name and value read "" when absent, so a setting sent with an empty value cannot be
        /// told apart from one with no value.
        /// </summary>
        public string Name => _name ?? "";
        public string Value => _value ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RemoteSettingProto>
        {
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetValue(string value) { Message._value = value; return this; }
        }
    }

    [ProtoContract]
    public class GetRemoteConfigResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<RemoteSettingProto> _settings = new List<RemoteSettingProto>();
        /// <summary>
        /// When absent this reads 0, matching the getter of a request whose timestamp was never
        /// set.
        /// </summary>
        [ProtoMember(3)] private long? _timestamp;

        public Result Result => _result ?? default(Result);
        public IList<RemoteSettingProto> SettingsList => _settings;
        public long Timestamp => _timestamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetRemoteConfigResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder AddRangeSettings(IEnumerable<RemoteSettingProto> values) { Message._settings.AddRange(values); return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }

    [ProtoContract]
    public class ApplyWebGiftRequest
    {
        [ProtoMember(1)] private string _email;
        /// <summary>
        /// The language has no getter, so it is only sent.
        /// </summary>
        [ProtoMember(2)] private string _language;

        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ApplyWebGiftRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetLanguage(string value) { Message._language = value; return this; }
        }
    }

    [ProtoContract]
    public class ApplyWebGiftResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// The response carries its own copy of the e-mail, read as "" when it is missing.
        /// </summary>
        [ProtoMember(2)] private string _email;

        public Result Result => _result ?? default(Result);
        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ApplyWebGiftResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder SetEmail(string value) { Message._email = value; return this; }
        }
    }

    [ProtoContract]
    public class CheckEmailRequest
    {
        [ProtoMember(1)] private string _email;

        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CheckEmailRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
        }
    }

    [ProtoContract]
    public class CheckEmailResponse
    {
        /// <summary>
        /// Typed as ResultCode. If field 1 is absent, Result reads default(ResultCode), which is
        /// SUCCESS because SUCCESS is 0.
        /// </summary>
        [ProtoMember(1)] private ResultCode? _result;
        /// <summary>
        /// When absent, both flags read false, so a reply without them reports that no invite was
        /// received and none can be sent.
        /// </summary>
        [ProtoMember(2)] private bool? _inviteReceived;
        [ProtoMember(3)] private bool? _canSendInvite;

        public ResultCode Result => _result ?? default(ResultCode);
        public bool InviteReceived => _inviteReceived ?? default(bool);
        public bool CanSendInvite => _canSendInvite ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CheckEmailResponse>
        {
            public Builder SetResult(ResultCode value) { Message._result = value; return this; }
            public Builder SetInviteReceived(bool value) { Message._inviteReceived = value; return this; }
            public Builder SetCanSendInvite(bool value) { Message._canSendInvite = value; return this; }
        }
    }

    [ProtoContract]
    public class InviteRequest
    {
        [ProtoMember(1)] private string _fromEmail;
        /// <summary>
        /// Each address is its own repeated string entry. AddRangeToEmails appends, so the same
        /// address added twice is sent twice.
        /// </summary>
        [ProtoMember(2)] private List<string> _toEmails = new List<string>();
        [ProtoMember(3)] private string _language;

        public string FromEmail => _fromEmail ?? "";
        public IList<string> ToEmailsList => _toEmails;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<InviteRequest>
        {
            public Builder SetFromEmail(string value) { Message._fromEmail = value; return this; }
            public Builder AddRangeToEmails(IEnumerable<string> values) { Message._toEmails.AddRange(values); return this; }
            public Builder SetLanguage(string value) { Message._language = value; return this; }
        }
    }

    [ProtoContract]
    public class InviteResponse
    {
        /// <summary>
        /// As with CheckEmailResponse, an absent result reads SUCCESS because ResultCode's zero
        /// value is SUCCESS.
        /// </summary>
        [ProtoMember(1)] private ResultCode? _result;

        public ResultCode Result => _result ?? default(ResultCode);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<InviteResponse>
        {
            public Builder SetResult(ResultCode value) { Message._result = value; return this; }
        }
    }

    [ProtoContract]
    public class ExpenseProto
    {
        [ProtoMember(1)] private string _name;
        /// <summary>
        /// An integer, unlike the double CurrencyProto.Value, so any fraction must be dropped
        /// before SetValue is called.
        /// </summary>
        [ProtoMember(2)] private int? _value;

        public string Name => _name ?? "";
        public int Value => _value ?? default(int);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ExpenseProto>
        {
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetValue(int value) { Message._value = value; return this; }
        }
    }

    [ProtoContract]
    public class ShowFinanceAnalyticRequest
    {
        [ProtoMember(1)] private List<ExpenseProto> _expenses = new List<ExpenseProto>();
        [ProtoMember(2)] private int? _transactionsCount;
        [ProtoMember(3)] private string _popularCategoryName;
        /// <summary>
        /// The icon has no getter; like the language at tag 7, it is set through the builder and
        /// only sent.
        /// </summary>
        [ProtoMember(4)] private string _popularCategoryIcon;
        [ProtoMember(5)] private string _popularTagName;
        [ProtoMember(6)] private int? _incomeGrowth;
        [ProtoMember(7)] private string _language;

        public IList<ExpenseProto> ExpensesList => _expenses;
        public int TransactionsCount => _transactionsCount ?? default(int);
        public string PopularCategoryName => _popularCategoryName ?? "";
        public string PopularTagName => _popularTagName ?? "";
        /// <summary>
        /// An absent growth value reads 0, the same as a growth of zero.
        /// </summary>
        public int IncomeGrowth => _incomeGrowth ?? default(int);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ShowFinanceAnalyticRequest>
        {
            public Builder AddRangeExpenses(IEnumerable<ExpenseProto> values) { Message._expenses.AddRange(values); return this; }
            public Builder SetTransactionsCount(int value) { Message._transactionsCount = value; return this; }
            public Builder SetPopularCategoryName(string value) { Message._popularCategoryName = value; return this; }
            public Builder SetPopularCategoryIcon(string value) { Message._popularCategoryIcon = value; return this; }
            public Builder SetPopularTagName(string value) { Message._popularTagName = value; return this; }
            public Builder SetIncomeGrowth(int value) { Message._incomeGrowth = value; return this; }
            public Builder SetLanguage(string value) { Message._language = value; return this; }
        }
    }

    [ProtoContract]
    public class ShowFinanceAnalyticResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// Both links read "" when absent; a caller that uses them must check for an empty string
        /// first.
        /// </summary>
        [ProtoMember(2)] private string _imageUrl;
        [ProtoMember(3)] private string _url;

        public Result Result => _result ?? default(Result);
        public string ImageUrl => _imageUrl ?? "";
        public string Url => _url ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ShowFinanceAnalyticResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder SetImageUrl(string value) { Message._imageUrl = value; return this; }
            public Builder SetUrl(string value) { Message._url = value; return this; }
        }
    }

    [ProtoContract]
    public class SubscribeRequest
    {
        [ProtoMember(1)] private string _email;
        /// <summary>
        /// The language has no getter and is only sent.
        /// </summary>
        [ProtoMember(2)] private string _language;

        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SubscribeRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetLanguage(string value) { Message._language = value; return this; }
        }
    }

    [ProtoContract]
    public class SubscribeResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// As in ApplyWebGiftResponse, the reply repeats the e-mail, which reads "" when absent.
        /// </summary>
        [ProtoMember(2)] private string _email;

        public Result Result => _result ?? default(Result);
        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SubscribeResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder SetEmail(string value) { Message._email = value; return this; }
        }
    }
}
