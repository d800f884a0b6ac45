// Proto account, push and licence messages (SyncService sign-in RPCs, LicenseService.Verify): protobuf-net contracts with the builder API the callers use.
using System.Collections.Generic;
using ProtoBuf;

namespace Proto
{
    /// <summary>
    /// Sign-up payload sent to the server. Each ProtoMember number is the field's wire tag, so
    /// renumbering or reusing one would make the peer read values into the wrong fields. The
    /// private fields are written only through the nested Builder, which can reach them because it
    /// is declared inside the class.
    /// </summary>
    [ProtoContract]
    public class RegisterRequest
    {
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _password;
        /// <summary>
        /// Nullable so that a version that was never set stays null, and protobuf-net leaves a null
        /// member off the wire. Once SetVersion has been called, the builder has no way to clear it
        /// again.
        /// </summary>
        [ProtoMember(3)] private int? _version;
        [ProtoMember(4)] private string _deviceUId;
        /// <summary>
        /// Device id and language have no getters, so they are only sent and cannot be read back
        /// from a built message.
        /// </summary>
        [ProtoMember(5)] private string _lang;

        /// <summary>
        /// An unset e-mail and an empty one both read as "", so a caller cannot tell whether
        /// SetEmail was ever called.
        /// </summary>
        public string Email => _email ?? "";
        public string Password => _password ?? "";

        public static Builder CreateBuilder() => new Builder();

        /// <summary>
        /// Every Set call writes into the one instance the base class creates with the builder,
        /// then returns the builder so calls can be chained. Build hands back that same instance,
        /// so Set calls made after Build still change the message already returned.
        /// </summary>
        public class Builder : MessageBuilder<RegisterRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetPassword(string value) { Message._password = value; return this; }
            public Builder SetVersion(int value) { Message._version = value; return this; }
            public Builder SetDeviceUId(string value) { Message._deviceUId = value; return this; }
            public Builder SetLang(string value) { Message._lang = value; return this; }
        }
    }

    [ProtoContract]
    public class LoginRequest
    {
        /// <summary>
        /// Uses the same tags 1–4 as RegisterRequest for e-mail, password, version and device id,
        /// but has no language field.
        /// </summary>
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private string _password;
        [ProtoMember(3)] private int? _version;
        [ProtoMember(4)] private string _deviceUId;

        public string Email => _email ?? "";
        public string Password => _password ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<LoginRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetPassword(string value) { Message._password = value; return this; }
            public Builder SetVersion(int value) { Message._version = value; return this; }
            public Builder SetDeviceUId(string value) { Message._deviceUId = value; return this; }
        }
    }

    [ProtoContract]
    public class RestoreRequest
    {
        /// <summary>
        /// The tag order differs from RegisterRequest: version is tag 2 and language is tag 3 here.
        /// Tags are local to each message and must not be copied from one message to another.
        /// </summary>
        [ProtoMember(1)] private string _email;
        [ProtoMember(2)] private int? _version;
        [ProtoMember(3)] private string _lang;

        public string Email => _email ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<RestoreRequest>
        {
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetVersion(int value) { Message._version = value; return this; }
            public Builder SetLang(string value) { Message._lang = value; return this; }
        }
    }

    [ProtoContract]
    public class ChangeAccountInfoRequest
    {
        /// <summary>
        /// The device id sits at tag 1 and the session key at tag 2, which pushes e-mail and
        /// password to tags 3 and 4.
        /// </summary>
        [ProtoMember(1)] private string _deviceUId;
        [ProtoMember(2)] private string _sessionKey;
        [ProtoMember(3)] private string _email;
        [ProtoMember(4)] private string _password;
        [ProtoMember(5)] private string _lang;

        public string SessionKey => _sessionKey ?? "";
        public string Email => _email ?? "";
        public string Password => _password ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<ChangeAccountInfoRequest>
        {
            public Builder SetDeviceUId(string value) { Message._deviceUId = value; return this; }
            public Builder SetSessionKey(string value) { Message._sessionKey = value; return this; }
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetPassword(string value) { Message._password = value; return this; }
            public Builder SetLang(string value) { Message._lang = value; return this; }
        }
    }

    [ProtoContract]
    public class PushRequest
    {
        /// <summary>
        /// Only the device id is readable; the token and language are write-only through the
        /// builder.
        /// </summary>
        [ProtoMember(1)] private string _deviceId;
        [ProtoMember(2)] private string _deviceToken;
        [ProtoMember(3)] private string _deviceLanguage;

        public string DeviceId => _deviceId ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<PushRequest>
        {
            public Builder SetDeviceId(string value) { Message._deviceId = value; return this; }
            public Builder SetDeviceToken(string value) { Message._deviceToken = value; return this; }
            public Builder SetDeviceLanguage(string value) { Message._deviceLanguage = value; return this; }
        }
    }

    [ProtoContract]
    public class SessionResponse : IOperationResult
    {
        /// <summary>
        /// When field 1 is absent, Result reads as default(Result), the zero value. A response
        /// without a result therefore looks the same as one that carries that zero value.
        /// </summary>
        [ProtoMember(1)] private Result? _result;
        [ProtoMember(2)] private string _sessionKey;

        public Result Result => _result ?? default(Result);
        /// <summary>
        /// Reads "" when the key is missing, so a check for an empty key covers both an absent key
        /// and an empty one.
        /// </summary>
        public string SessionKey => _sessionKey ?? "";

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<SessionResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
            public Builder SetSessionKey(string value) { Message._sessionKey = value; return this; }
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
            public Builder SetResult(Result value) { Message._result = value; return this; }
        }
    }

    [ProtoContract]
    public class VerifyRequest
    {
        /// <summary>
        /// No getters at all: these four fields are filled by the builder and only serialized.
        /// </summary>
        [ProtoMember(1)] private string _sessionKey;
        [ProtoMember(2)] private string _deviceUId;
        [ProtoMember(3)] private string _email;
        [ProtoMember(4)] private int? _version;

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<VerifyRequest>
        {
            public Builder SetSessionKey(string value) { Message._sessionKey = value; return this; }
            public Builder SetDeviceUId(string value) { Message._deviceUId = value; return this; }
            public Builder SetEmail(string value) { Message._email = value; return this; }
            public Builder SetVersion(int value) { Message._version = value; return this; }
        }
    }

    [ProtoContract]
    public class VerifyResponse : IOperationResult
    {
        [ProtoMember(1)] private Result? _result;
        /// <summary>
        /// These two fields have no builder setters, so only deserialization fills them. When the
        /// server omits them, LicenseType and ExpirationDate read as 0.
        /// </summary>
        [ProtoMember(2)] private int? _licenseType;
        [ProtoMember(3)] private long? _expirationDate;

        public Result Result => _result ?? default(Result);
        public int LicenseType => _licenseType ?? default(int);
        public long ExpirationDate => _expirationDate ?? default(long);

        public static Builder CreateBuilder() => new Builder();

        public class Builder : MessageBuilder<VerifyResponse>
        {
            public Builder SetResult(Result value) { Message._result = value; return this; }
        }
    }
}
