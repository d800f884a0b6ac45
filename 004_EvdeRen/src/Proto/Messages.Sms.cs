// Proto SMS bank and pattern messages (BankCenterService, SmsPatternService, SmsCenterService): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    [ProtoContract]
    public class Bank
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private string _name;
        [ProtoMember(3)] private string _phoneNumber;
        [ProtoMember(4)] private long? _timestamp;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<Bank>
        {
        }
    }

    [ProtoContract]
    public class SmsPatternProto
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private string _value;
        [ProtoMember(3)] private string _bankId;
        [ProtoMember(4)] private int? _purpose;
        [ProtoMember(5)] private long? _timestamp;
        [ProtoMember(6)] private bool? _deleted;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SmsPatternProto>
        {
        }
    }

    [ProtoContract]
    public class ServerSms
    {
        [ProtoMember(1)] private string _id;
        [ProtoMember(2)] private string _phoneNumber;
        [ProtoMember(3)] private string _bankId;
        [ProtoMember(4)] private string _text;
        [ProtoMember(5)] private double? _amount;
        [ProtoMember(6)] private string _currency;
        [ProtoMember(7)] private string _merchant;
        [ProtoMember(8)] private int? _status;
        [ProtoMember(9)] private long? _date;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ServerSms>
        {
        }
    }

    [ProtoContract]
    public class SelectPatternsRequest
    {
        [ProtoMember(1)] private string _bankId;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SelectPatternsRequest>
        {
        }
    }

    [ProtoContract]
    public class SelectPatternsResponse
    {
        [ProtoMember(1)] private RequestResult? _result;
        [ProtoMember(2)] private List<SmsPatternProto> _patterns = new List<SmsPatternProto>();
        [ProtoMember(3)] private string _bankId;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SelectPatternsResponse>
        {
        }
    }

    [ProtoContract]
    public class GetBankRequest
    {
        [ProtoMember(1)] private string _phoneNumber;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetBankRequest>
        {
        }
    }

    [ProtoContract]
    public class GetBankResponse
    {
        [ProtoMember(1)] private RequestResult? _result;
        [ProtoMember(2)] private Bank _bank;

        public Bank Bank => _bank;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetBankResponse>
        {
        }
    }

    [ProtoContract]
    public class ServerSmsRequest
    {
        [ProtoMember(1)] private List<ServerSms> _items = new List<ServerSms>();


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ServerSmsRequest>
        {
        }
    }

    [ProtoContract]
    public class GetUpdatesRequest
    {
        [ProtoMember(1)] private List<string> _bankIds = new List<string>();
        [ProtoMember(2)] private long? _timestamp;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetUpdatesRequest>
        {
        }
    }

    [ProtoContract]
    public class GetUpdatesResponse
    {
        [ProtoMember(1)] private CommandResultProto? _result;
        [ProtoMember(2)] private List<SmsPatternProto> _patterns = new List<SmsPatternProto>();
        [ProtoMember(3)] private long? _timestamp;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetUpdatesResponse>
        {
        }
    }
}
