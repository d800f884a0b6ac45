// Proto account, push and licence messages (SyncService sign-in RPCs, LicenseService.Verify): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    [ProtoContract]
    public class RegisterRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _password;
        [ProtoMember(3)] private int? _version;
        [ProtoMember(4)] private string _deviceUId;
        [ProtoMember(5)] private string _lang;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RegisterRequest>
        {
        }
    }

    [ProtoContract]
    public class LoginRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _password;
        [ProtoMember(3)] private int? _version;
        [ProtoMember(4)] private string _deviceUId;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<LoginRequest>
        {
        }
    }

    [ProtoContract]
    public class RestoreRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private int? _version;
        [ProtoMember(3)] private string _lang;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RestoreRequest>
        {
        }
    }

    [ProtoContract]
    public class ChangeAccountInfoRequest
    {
        [ProtoMember(1)] private string _deviceUId;
        [ProtoMember(2)] private string _sessionKey;
        [ProtoMember(3)] private string _email;
        [ProtoMember(4)] private string _password;
        [ProtoMember(5)] private string _lang;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ChangeAccountInfoRequest>
        {
        }
    }

    [ProtoContract]
    public class PushRequest
    {
        [ProtoMember(1)] private string _deviceId;
        [ProtoMember(2)] private string _deviceToken;
        [ProtoMember(3)] private string _deviceLanguage;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PushRequest>
        {
        }
    }

    [ProtoContract]
    public class SessionResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private string _sessionKey;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SessionResponse>
        {
        }
    }

    [ProtoContract]
    public class ResultResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ResultResponse>
        {
        }
    }

    [ProtoContract]
    public class VerifyRequest
    {
        [ProtoMember(1)] private string _sessionKey;
        [ProtoMember(2)] private string _deviceUId;
        [ProtoMember(3)] private string _email;
        [ProtoMember(4)] private int? _version;


        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<VerifyRequest>
        {
        }
    }

    [ProtoContract]
    public class VerifyResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private int? _licenseType;
        [ProtoMember(3)] private long? _expirationDate;

        public Result Result => _result ?? default(Result);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<VerifyResponse>
        {
        }
    }
}
