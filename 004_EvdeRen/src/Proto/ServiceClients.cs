// Proto service clients: each RPC posts the protobuf request to <server url>/<Service>/<Method> and raises <Method>Completed.
namespace Proto
{
    /// <summary>
    /// Each of the six methods passes Invoke the RPC name as a string, the request, the caller's
    /// userState and a callback that raises the matching event with this client as sender.
    /// </summary>
    public class SyncServiceClient : ServiceClientBase
    {
        /// <summary>
        /// The service name goes to the base once and is shared by every call of this client; only
        /// the method-name string differs from call to call.
        /// </summary>
        public SyncServiceClient() : base("SyncService") { }

        /// <summary>
        /// The callback reads this event only when it runs, so handlers must be attached by then;
        /// with none attached, ?.Invoke skips the raise and that result is lost.
        /// </summary>
        public event EventHandler<RegisterAndroidCompletedEventArgs> RegisterAndroidCompleted;

        /// <summary>
        /// RegisterAndroid and LoginAndroid both expect a SessionResponse but have separate args
        /// classes; one method taking CompletedEventArgs&lt;SessionResponse&gt; can still be
        /// subscribed to both events.
        /// </summary>
        public void RegisterAndroidAsync(RegisterRequest request, object userState = null) =>
            Invoke<RegisterRequest, SessionResponse, RegisterAndroidCompletedEventArgs>("RegisterAndroid", request, userState, e => RegisterAndroidCompleted?.Invoke(this, e));

        /// <summary>
        /// LoginAndroidCompleted is independent of RegisterAndroidCompleted; each callback raises
        /// only its own event, whichever SessionResponse it carries.
        /// </summary>
        public event EventHandler<LoginAndroidCompletedEventArgs> LoginAndroidCompleted;

        /// <summary>
        /// userState reaches Invoke unchanged and defaults to null; the string literal is the only
        /// place this client names the RPC, so renaming the C# method leaves the called RPC as it
        /// is.
        /// </summary>
        public void LoginAndroidAsync(LoginRequest request, object userState = null) =>
            Invoke<LoginRequest, SessionResponse, LoginAndroidCompletedEventArgs>("LoginAndroid", request, userState, e => LoginAndroidCompleted?.Invoke(this, e));

        public event EventHandler<RestorePasswordCompletedEventArgs> RestorePasswordCompleted;

        /// <summary>
        /// RestorePassword, ChangeAccountInfo and RegisterPushToken all expect the shared
        /// ResultResponse; their args classes add nothing to
        /// CompletedEventArgs&lt;ResultResponse&gt; and differ only in name.
        /// </summary>
        public void RestorePasswordAsync(RestoreRequest request, object userState = null) =>
            Invoke<RestoreRequest, ResultResponse, RestorePasswordCompletedEventArgs>("RestorePassword", request, userState, e => RestorePasswordCompleted?.Invoke(this, e));

        public event EventHandler<ChangeAccountInfoCompletedEventArgs> ChangeAccountInfoCompleted;

        public void ChangeAccountInfoAsync(ChangeAccountInfoRequest request, object userState = null) =>
            Invoke<ChangeAccountInfoRequest, ResultResponse, ChangeAccountInfoCompletedEventArgs>("ChangeAccountInfo", request, userState, e => ChangeAccountInfoCompleted?.Invoke(this, e));

        public event EventHandler<RegisterPushTokenCompletedEventArgs> RegisterPushTokenCompleted;

        public void RegisterPushTokenAsync(PushRequest request, object userState = null) =>
            Invoke<PushRequest, ResultResponse, RegisterPushTokenCompletedEventArgs>("RegisterPushToken", request, userState, e => RegisterPushTokenCompleted?.Invoke(this, e));

        public event EventHandler<SyncCompletedEventArgs> SyncCompleted;

        public void SyncAsync(SyncRequest request, object userState = null) =>
            Invoke<SyncRequest, SyncResult, SyncCompletedEventArgs>("Sync", request, userState, e => SyncCompleted?.Invoke(this, e));
    }

    /// <summary>
    /// LicenseService has a single RPC; every client here adds only one event, one XxxAsync method
    /// and one args class per RPC on top of ServiceClientBase.
    /// </summary>
    public class LicenseServiceClient : ServiceClientBase
    {
        public LicenseServiceClient() : base("LicenseService") { }

        public event EventHandler<VerifyCompletedEventArgs> VerifyCompleted;

        public void VerifyAsync(VerifyRequest request, object userState = null) =>
            Invoke<VerifyRequest, VerifyResponse, VerifyCompletedEventArgs>("Verify", request, userState, e => VerifyCompleted?.Invoke(this, e));
    }

    public class CurrencyServiceClient : ServiceClientBase
    {
        public CurrencyServiceClient() : base("CurrencyService") { }

        /// <summary>
        /// The event and args class take the bare method name Get, so GetCompletedEventArgs is the
        /// currency result despite its general name.
        /// </summary>
        public event EventHandler<GetCompletedEventArgs> GetCompleted;

        public void GetAsync(CurrencyRequest request, object userState = null) =>
            Invoke<CurrencyRequest, CurrencyResponse, GetCompletedEventArgs>("Get", request, userState, e => GetCompleted?.Invoke(this, e));
    }

    public class PartnerServiceClient : ServiceClientBase
    {
        public PartnerServiceClient() : base("PartnerService") { }

        /// <summary>
        /// Unlike most events here, its args expose a typed status through a hiding Result
        /// property, described at the args class.
        /// </summary>
        public event EventHandler<GetPartnersAvailabilityCompletedEventArgs> GetPartnersAvailabilityCompleted;

        public void GetPartnersAvailabilityAsync(PartnersAvailabilityRequest request, object userState = null) =>
            Invoke<PartnersAvailabilityRequest, PartnersAvailabilityResponse, GetPartnersAvailabilityCompletedEventArgs>("GetPartnersAvailability", request, userState, e => GetPartnersAvailabilityCompleted?.Invoke(this, e));
    }

    public class SmsPatternServiceClient : ServiceClientBase
    {
        public SmsPatternServiceClient() : base("SmsPatternService") { }

        public event EventHandler<SelectPatternsCompletedEventArgs> SelectPatternsCompleted;

        /// <summary>
        /// SelectPatterns and GetUpdates run on one client instance but raise separate events, so a
        /// handler on one never receives the other call's completion.
        /// </summary>
        public void SelectPatternsAsync(SelectPatternsRequest request, object userState = null) =>
            Invoke<SelectPatternsRequest, SelectPatternsResponse, SelectPatternsCompletedEventArgs>("SelectPatterns", request, userState, e => SelectPatternsCompleted?.Invoke(this, e));

        public event EventHandler<GetUpdatesCompletedEventArgs> GetUpdatesCompleted;

        public void GetUpdatesAsync(GetUpdatesRequest request, object userState = null) =>
            Invoke<GetUpdatesRequest, GetUpdatesResponse, GetUpdatesCompletedEventArgs>("GetUpdates", request, userState, e => GetUpdatesCompleted?.Invoke(this, e));
    }

    public class BankCenterServiceClient : ServiceClientBase
    {
        public BankCenterServiceClient() : base("BankCenterService") { }

        public event EventHandler<GetBankCompletedEventArgs> GetBankCompleted;

        public void GetBankAsync(GetBankRequest request, object userState = null) =>
            Invoke<GetBankRequest, GetBankResponse, GetBankCompletedEventArgs>("GetBank", request, userState, e => GetBankCompleted?.Invoke(this, e));
    }

    public class SmsCenterServiceClient : ServiceClientBase
    {
        public SmsCenterServiceClient() : base("SmsCenterService") { }

        public event EventHandler<SendSmsToServerCompletedEventArgs> SendSmsToServerCompleted;

        /// <summary>
        /// SendSmsToServer answers with the shared ResultResponse, as the SyncService password,
        /// account and push-token calls do.
        /// </summary>
        public void SendSmsToServerAsync(ServerSmsRequest request, object userState = null) =>
            Invoke<ServerSmsRequest, ResultResponse, SendSmsToServerCompletedEventArgs>("SendSmsToServer", request, userState, e => SendSmsToServerCompleted?.Invoke(this, e));
    }

    public class CardsServiceClient : ServiceClientBase
    {
        public CardsServiceClient() : base("CardsService") { }

        public event EventHandler<GetCardsCompletedEventArgs> GetCardsCompleted;

        public void GetCardsAsync(CardsRequest request, object userState = null) =>
            Invoke<CardsRequest, CardsResponse, GetCardsCompletedEventArgs>("GetCards", request, userState, e => GetCardsCompleted?.Invoke(this, e));
    }

    public class WebGiftServiceClient : ServiceClientBase
    {
        public WebGiftServiceClient() : base("WebGiftService") { }

        public event EventHandler<ApplyWebGiftCompletedEventArgs> ApplyWebGiftCompleted;

        public void ApplyWebGiftAsync(ApplyWebGiftRequest request, object userState = null) =>
            Invoke<ApplyWebGiftRequest, ApplyWebGiftResponse, ApplyWebGiftCompletedEventArgs>("ApplyWebGift", request, userState, e => ApplyWebGiftCompleted?.Invoke(this, e));
    }

    public class RemoteConfigServiceClient : ServiceClientBase
    {
        public RemoteConfigServiceClient() : base("RemoteConfigService") { }

        public event EventHandler<GetRemoteConfigUpdatesCompletedEventArgs> GetRemoteConfigUpdatesCompleted;

        public void GetRemoteConfigUpdatesAsync(GetRemoteConfigRequest request, object userState = null) =>
            Invoke<GetRemoteConfigRequest, GetRemoteConfigResponse, GetRemoteConfigUpdatesCompletedEventArgs>("GetRemoteConfigUpdates", request, userState, e => GetRemoteConfigUpdatesCompleted?.Invoke(this, e));
    }

    public class InvitesServiceClient : ServiceClientBase
    {
        public InvitesServiceClient() : base("InvitesService") { }

        public event EventHandler<CheckEmailCompletedEventArgs> CheckEmailCompleted;

        /// <summary>
        /// Both InvitesService args classes replace Result with a ResultCode that falls back to
        /// ERROR, so handlers here can branch on the code without checking HasResponse first.
        /// </summary>
        public void CheckEmailAsync(CheckEmailRequest request, object userState = null) =>
            Invoke<CheckEmailRequest, CheckEmailResponse, CheckEmailCompletedEventArgs>("CheckEmail", request, userState, e => CheckEmailCompleted?.Invoke(this, e));

        public event EventHandler<SendInvitesCompletedEventArgs> SendInvitesCompleted;

        public void SendInvitesAsync(InviteRequest request, object userState = null) =>
            Invoke<InviteRequest, InviteResponse, SendInvitesCompletedEventArgs>("SendInvites", request, userState, e => SendInvitesCompleted?.Invoke(this, e));
    }

    public class EmailsCollectionServiceClient : ServiceClientBase
    {
        public EmailsCollectionServiceClient() : base("EmailsCollectionService") { }

        public event EventHandler<SubscribeCompletedEventArgs> SubscribeCompleted;

        public void SubscribeAsync(SubscribeRequest request, object userState = null) =>
            Invoke<SubscribeRequest, SubscribeResponse, SubscribeCompletedEventArgs>("Subscribe", request, userState, e => SubscribeCompleted?.Invoke(this, e));

        public event EventHandler<SendAlternativePaymentInstructionCompletedEventArgs> SendAlternativePaymentInstructionCompleted;

        /// <summary>
        /// Takes the same SubscribeRequest type as SubscribeAsync but expects a ResultResponse
        /// instead of a SubscribeResponse, so one request object type serves both calls.
        /// </summary>
        public void SendAlternativePaymentInstructionAsync(SubscribeRequest request, object userState = null) =>
            Invoke<SubscribeRequest, ResultResponse, SendAlternativePaymentInstructionCompletedEventArgs>("SendAlternativePaymentInstruction", request, userState, e => SendAlternativePaymentInstructionCompleted?.Invoke(this, e));
    }

    public class FinanceAnalyticServiceClient : ServiceClientBase
    {
        public FinanceAnalyticServiceClient() : base("FinanceAnalyticService") { }

        public event EventHandler<ShowFinanceAnalyticCompletedEventArgs> ShowFinanceAnalyticCompleted;

        public void ShowFinanceAnalyticAsync(ShowFinanceAnalyticRequest request, object userState = null) =>
            Invoke<ShowFinanceAnalyticRequest, ShowFinanceAnalyticResponse, ShowFinanceAnalyticCompletedEventArgs>("ShowFinanceAnalytic", request, userState, e => ShowFinanceAnalyticCompleted?.Invoke(this, e));
    }

    /// <summary>
    /// The classes below only fix T of CompletedEventArgs&lt;T&gt;; since each event names its
    /// exact args class, every RPC gets its own even where the response type repeats.
    /// </summary>
    public class RegisterAndroidCompletedEventArgs : CompletedEventArgs<SessionResponse> { }

    public class LoginAndroidCompletedEventArgs : CompletedEventArgs<SessionResponse> { }

    public class RestorePasswordCompletedEventArgs : CompletedEventArgs<ResultResponse> { }

    public class ChangeAccountInfoCompletedEventArgs : CompletedEventArgs<ResultResponse> { }

    public class RegisterPushTokenCompletedEventArgs : CompletedEventArgs<ResultResponse> { }

    public class SyncCompletedEventArgs : CompletedEventArgs<SyncResult> { }

    public class VerifyCompletedEventArgs : CompletedEventArgs<VerifyResponse> { }

    public class GetCompletedEventArgs : CompletedEventArgs<CurrencyResponse> { }

    /// <summary>
    /// Result here is typed API.Status: the response's own Result when HasResponse is true,
    /// otherwise API.Status.ERROR, so a missing response and a server-sent ERROR look alike to a
    /// handler checking only Result.
    /// </summary>
    public class GetPartnersAvailabilityCompletedEventArgs : CompletedEventArgs<PartnersAvailabilityResponse>
    {
        /// <summary>
        /// This is new, not override: code reading Result through a
        /// CompletedEventArgs&lt;PartnersAvailabilityResponse&gt; reference gets the base member,
        /// not this fallback.
        /// </summary>
        public new API.Status Result => HasResponse ? Response.Result : API.Status.ERROR;
    }

    public class SelectPatternsCompletedEventArgs : CompletedEventArgs<SelectPatternsResponse> { }

    public class GetUpdatesCompletedEventArgs : CompletedEventArgs<GetUpdatesResponse> { }

    /// <summary>
    /// Empty args classes like this one rely entirely on CompletedEventArgs&lt;T&gt; for Response,
    /// HasResponse and Result.
    /// </summary>
    public class GetBankCompletedEventArgs : CompletedEventArgs<GetBankResponse> { }

    public class SendSmsToServerCompletedEventArgs : CompletedEventArgs<ResultResponse> { }

    public class GetCardsCompletedEventArgs : CompletedEventArgs<CardsResponse> { }

    public class ApplyWebGiftCompletedEventArgs : CompletedEventArgs<ApplyWebGiftResponse> { }

    public class GetRemoteConfigUpdatesCompletedEventArgs : CompletedEventArgs<GetRemoteConfigResponse> { }

    public class CheckEmailCompletedEventArgs : CompletedEventArgs<CheckEmailResponse>
    {
        /// <summary>
        /// Same fallback with ResultCode: a call that came back without a response gives
        /// ResultCode.ERROR, and one with a response gives whatever its Result holds.
        /// </summary>
        public new ResultCode Result => HasResponse ? Response.Result : ResultCode.ERROR;
    }

    public class SendInvitesCompletedEventArgs : CompletedEventArgs<InviteResponse>
    {
        /// <summary>
        /// As with CheckEmail, the hidden base Result is still reached through any base-typed
        /// reference to these args.
        /// </summary>
        public new ResultCode Result => HasResponse ? Response.Result : ResultCode.ERROR;
    }

    public class SubscribeCompletedEventArgs : CompletedEventArgs<SubscribeResponse> { }

    public class SendAlternativePaymentInstructionCompletedEventArgs : CompletedEventArgs<ResultResponse> { }

    public class ShowFinanceAnalyticCompletedEventArgs : CompletedEventArgs<ShowFinanceAnalyticResponse> { }
}
