// Proto messages of the smaller services (currency, partners, cards, remote config, web gift, invites, finance analytics, e-mails): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using Google.ProtocolBuffers;
using ProtoBuf;

namespace Proto
{
    [ProtoContract]
    public class CurrencyRequest
    {
        [ProtoMember(1)] private long? _timeStamp;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyRequest>
        {
        }
    }

    [ProtoContract]
    public class CurrencyProto
    {
        [ProtoMember(1)] private string _currencyId;
        [ProtoMember(2)] private double? _value;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyProto>
        {
        }
    }

    [ProtoContract]
    public class CurrencyResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<CurrencyProto> _currencies = new List<CurrencyProto>();

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CurrencyResponse>
        {
        }
    }

    [ProtoContract]
    public class PartnersAvailabilityRequest
    {
        [ProtoMember(1)] private string _city;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnersAvailabilityRequest>
        {
        }
    }

    [ProtoContract]
    public class PartnerAvailabilityProto
    {
        [ProtoMember(1)] private string _partner;
        [ProtoMember(2)] private bool? _isAvailibale;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnerAvailabilityProto>
        {
        }
    }

    [ProtoContract]
    public class PartnersAvailabilityResponse
    {
        [ProtoMember(1)] private API.Status? _result;
        [ProtoMember(2)] private List<PartnerAvailabilityProto> _partnersAvailability = new List<PartnerAvailabilityProto>();

        public API.Status Result => _result ?? default(API.Status);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PartnersAvailabilityResponse>
        {
        }
    }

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
        [ProtoMember(9)] private byte[] _icon;
        [ProtoMember(10)] private byte[] _bodyPicture;
        [ProtoMember(11)] private int? _priority;
        [ProtoMember(12)] private int? _cardPlatform;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardProto>
        {
        }
    }

    [ProtoContract]
    public class CardsRequest
    {
        [ProtoMember(1)] private long? _lastServerTimestamp;
        [ProtoMember(2)] private string _language;
        [ProtoMember(3)] private List<int> _cardTypes = new List<int>();
        [ProtoMember(4)] private List<int> _cardPlatform = new List<int>();


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardsRequest>
        {
        }
    }

    [ProtoContract]
    public class CardsResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<CardProto> _cards = new List<CardProto>();
        [ProtoMember(3)] private long? _serverTimeStamp;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CardsResponse>
        {
        }
    }

    [ProtoContract]
    public class GetRemoteConfigRequest
    {
        [ProtoMember(1)] private long? _timestamp;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetRemoteConfigRequest>
        {
        }
    }

    [ProtoContract]
    public class RemoteSettingProto
    {
        [ProtoMember(1)] private string _name;
        [ProtoMember(2)] private string _value;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RemoteSettingProto>
        {
        }
    }

    [ProtoContract]
    public class GetRemoteConfigResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private List<RemoteSettingProto> _settings = new List<RemoteSettingProto>();
        [ProtoMember(3)] private long? _timestamp;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<GetRemoteConfigResponse>
        {
        }
    }

    [ProtoContract]
    public class ApplyWebGiftRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _language;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ApplyWebGiftRequest>
        {
        }
    }

    [ProtoContract]
    public class ApplyWebGiftResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private string _email;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ApplyWebGiftResponse>
        {
        }
    }

    [ProtoContract]
    public class CheckEmailRequest
    {
        [ProtoMember(1)] private string _email;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CheckEmailRequest>
        {
        }
    }

    [ProtoContract]
    public class CheckEmailResponse
    {
        [ProtoMember(1)] private ResultCode? _result;
        [ProtoMember(2)] private bool? _inviteReceived;
        [ProtoMember(3)] private bool? _canSendInvite;

        public ResultCode Result => _result ?? default(ResultCode);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<CheckEmailResponse>
        {
        }
    }

    [ProtoContract]
    public class InviteRequest
    {
        [ProtoMember(1)] private string _fromEmail;
        [ProtoMember(2)] private List<string> _toEmails = new List<string>();
        [ProtoMember(3)] private string _language;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<InviteRequest>
        {
        }
    }

    [ProtoContract]
    public class InviteResponse
    {
        [ProtoMember(1)] private ResultCode? _result;

        public ResultCode Result => _result ?? default(ResultCode);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<InviteResponse>
        {
        }
    }

    [ProtoContract]
    public class ExpenseProto
    {
        [ProtoMember(1)] private string _name;
        [ProtoMember(2)] private int? _value;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ExpenseProto>
        {
        }
    }

    [ProtoContract]
    public class ShowFinanceAnalyticRequest
    {
        [ProtoMember(1)] private List<ExpenseProto> _expenses = new List<ExpenseProto>();
        [ProtoMember(2)] private int? _transactionsCount;
        [ProtoMember(3)] private string _popularCategoryName;
        [ProtoMember(4)] private string _popularCategoryIcon;
        [ProtoMember(5)] private string _popularTagName;
        [ProtoMember(6)] private int? _incomeGrowth;
        [ProtoMember(7)] private string _language;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ShowFinanceAnalyticRequest>
        {
        }
    }

    [ProtoContract]
    public class ShowFinanceAnalyticResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private string _imageUrl;
        [ProtoMember(3)] private string _url;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ShowFinanceAnalyticResponse>
        {
        }
    }

    [ProtoContract]
    public class SubscribeRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _language;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SubscribeRequest>
        {
        }
    }

    [ProtoContract]
    public class SubscribeResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private string _email;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SubscribeResponse>
        {
        }
    }
}
