// Proto SMS bank and pattern messages (BankCenterService, SmsPatternService, SmsCenterService): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    /// <summary>
    /// Every field has both a getter and a builder setter. A missing timestamp reads 0 and a
    /// missing string reads "".
    /// </summary>
    [ProtoContract]
    public class Bank
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private string _name;
        [ProtoMember(3)] private string _phoneNumber;
        [ProtoMember(4)] private long? _timestamp;

        public string Id => _id ?? "";
        public string Name => _name ?? "";
        public string PhoneNumber => _phoneNumber ?? "";
        public long Timestamp => _timestamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<Bank>
        {
            public Builder SetId(string value) { Message._id = value; return this; }
            public Builder SetName(string value) { Message._name = value; return this; }
            public Builder SetPhoneNumber(string value) { Message._phoneNumber = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }

    [ProtoContract]
    public class SmsPatternProto
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private string _value;
        [ProtoMember(3)] private string _bankId;
        /// <summary>
        /// An integer code with no Has property, so a missing purpose reads 0.
        /// </summary>
        [ProtoMember(4)] private int? _purpose;
        [ProtoMember(5)] private long? _timestamp;
        /// <summary>
        /// No builder setter exists, so Deleted is filled only by deserialization and reads false
        /// when absent. Timestamp at tag 5 can be set but has no getter.
        /// </summary>
        [ProtoMember(6)] private bool? _deleted;

        public string Id => _id ?? "";
        public string Value => _value ?? "";
        public string BankId => _bankId ?? "";
        public int Purpose => _purpose ?? default(int);
        public bool Deleted => _deleted ?? default(bool);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SmsPatternProto>
        {
            public Builder SetId(string value) { Message._id = value; return this; }
            public Builder SetValue(string value) { Message._value = value; return this; }
            public Builder SetBankId(string value) { Message._bankId = value; return this; }
            public Builder SetPurpose(int value) { Message._purpose = value; return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }

    [ProtoContract]
    public class ServerSms
    {
        /// <summary>
        /// No member uses tag 2, so the tags jump from 1 to 3. Renumbering the fields below to
        /// close the gap would move every later field onto a tag the peer reads differently.
        /// </summary>
        [ProtoMember(1)] private string _id;
        [ProtoMember(3)] private string _bankId;
        [ProtoMember(4)] private string _text;
        [ProtoMember(5)] private double? _amount;
        [ProtoMember(6)] private string _currency;
        [ProtoMember(7)] private string _merchant;
        /// <summary>
        /// Only BankId and Text have getters; id, amount, currency, merchant, status and date are
        /// sent but cannot be read back.
        /// </summary>
        [ProtoMember(8)] private int? _status;
        [ProtoMember(9)] private long? _date;

        public string BankId => _bankId ?? "";
        public string Text => _text ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ServerSms>
        {
            public Builder SetId(string value) { Message._id = value; return this; }
            public Builder SetBankId(string value) { Message._bankId = value; return this; }
            public Builder SetText(string value) { Message._text = value; return this; }
            public Builder SetAmount(double value) { Message._amount = value; return this; }
            public Builder SetCurrency(string value) { Message._currency = value; return this; }
            public Builder SetMerchant(string value) { Message._merchant = value; return this; }
            public Builder SetStatus(int value) { Message._status = value; return this; }
            public Builder SetDate(long value) { Message._date = value; return this; }
        }
    }

    [ProtoContract]
    public class SelectPatternsRequest
    {
        [ProtoMember(1)] private string _bankId;

        public string BankId => _bankId ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SelectPatternsRequest>
        {
            public Builder SetBankId(string value) { Message._bankId = value; return this; }
        }
    }

    [ProtoContract]
    public class SelectPatternsResponse
    {
        /// <summary>
        /// Typed as RequestResult. An absent result reads Ok because Ok is 0; NotFound is 2.
        /// </summary>
        [ProtoMember(1)] private RequestResult? _result;
        [ProtoMember(2)] private List<SmsPatternProto> _patterns = new List<SmsPatternProto>();
        /// <summary>
        /// The response names its bank again, read as "" when absent, so a reply can be matched to
        /// the SelectPatternsRequest that asked for it.
        /// </summary>
        [ProtoMember(3)] private string _bankId;

        public RequestResult Result => _result ?? default(RequestResult);
        public IList<SmsPatternProto> PatternsList => _patterns;
        public string BankId => _bankId ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SelectPatternsResponse>
        {
            public Builder SetResult(RequestResult value) { Message._result = value; return this; }
            public Builder AddRangePatterns(IEnumerable<SmsPatternProto> values) { Message._patterns.AddRange(values); return this; }
            public Builder SetBankId(string value) { Message._bankId = value; return this; }
        }
    }

    [ProtoContract]
    public class GetBankRequest
    {
        [ProtoMember(1)] private string _phoneNumber;

        public string PhoneNumber => _phoneNumber ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetBankRequest>
        {
            public Builder SetPhoneNumber(string value) { Message._phoneNumber = value; return this; }
        }
    }

    [ProtoContract]
    public class GetBankResponse
    {
        [ProtoMember(1)] private RequestResult? _result;
        /// <summary>
        /// A message-typed field that stays null when absent. Unlike the string getters, Bank then
        /// returns null rather than an empty instance, so HasBank must be checked before reading
        /// its members.
        /// </summary>
        [ProtoMember(2)] private Bank _bank;

        public RequestResult Result => _result ?? default(RequestResult);
        public Bank Bank => _bank;
        public bool HasBank => _bank != null;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetBankResponse>
        {
            public Builder SetResult(RequestResult value) { Message._result = value; return this; }
            public Builder SetBank(Bank value) { Message._bank = value; return this; }
        }
    }

    [ProtoContract]
    public class ServerSmsRequest
    {
        /// <summary>
        /// The batch is one repeated field. Starting it as an empty list lets the builder append to
        /// it without a null check.
        /// </summary>
        [ProtoMember(1)] private List<ServerSms> _items = new List<ServerSms>();

        public IList<ServerSms> ItemsList => _items;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ServerSmsRequest>
        {
            public Builder AddRangeItems(IEnumerable<ServerSms> values) { Message._items.AddRange(values); return this; }
        }
    }

    [ProtoContract]
    public class GetUpdatesRequest
    {
        /// <summary>
        /// Repeated bank ids; AddRangeBankIds appends, so ids from earlier calls stay in the
        /// request.
        /// </summary>
        [ProtoMember(1)] private List<string> _bankIds = new List<string>();
        [ProtoMember(2)] private long? _timestamp;

        public IList<string> BankIdsList => _bankIds;
        public long Timestamp => _timestamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetUpdatesRequest>
        {
            public Builder AddRangeBankIds(IEnumerable<string> values) { Message._bankIds.AddRange(values); return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }

    [ProtoContract]
    public class GetUpdatesResponse
    {
        /// <summary>
        /// CommandResultProto defines only SUCCESS, which is 0, so an absent result reads SUCCESS.
        /// </summary>
        [ProtoMember(1)] private CommandResultProto? _result;
        [ProtoMember(2)] private List<SmsPatternProto> _patterns = new List<SmsPatternProto>();
        /// <summary>
        /// Reads 0 when the server omits the timestamp, the same as a GetUpdatesRequest whose
        /// timestamp was never set.
        /// </summary>
        [ProtoMember(3)] private long? _timestamp;

        public CommandResultProto Result => _result ?? default(CommandResultProto);
        public IList<SmsPatternProto> PatternsList => _patterns;
        public long Timestamp => _timestamp ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetUpdatesResponse>
        {
            public Builder SetResult(CommandResultProto value) { Message._result = value; return this; }
            public Builder AddRangePatterns(IEnumerable<SmsPatternProto> values) { Message._patterns.AddRange(values); return this; }
            public Builder SetTimestamp(long value) { Message._timestamp = value; return this; }
        }
    }
}
