// Stand-in for the app's server: entry point and routes (one POST /<Service>/<Method> per RPC, protobuf-net bodies).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Proto;
using ProtoBuf;

namespace EvdeRen.Server
{
    public static class ServerApp
    {
        public static void Main(string[] args)
        {
            Create(args).Run();
        }

        public static WebApplication Create(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            if (string.IsNullOrEmpty(builder.Configuration["urls"]))
                builder.WebHost.UseUrls(ServerAddress.Default);
            var app = builder.Build();
            var state = new ServerState();

            Rpc<RegisterRequest, SessionResponse>(app, state, "SyncService/RegisterAndroid", (r, _) => state.Accounts.Register(r));
            Rpc<LoginRequest, SessionResponse>(app, state, "SyncService/LoginAndroid", (r, _) => state.Accounts.Login(r));
            Rpc<RestoreRequest, ResultResponse>(app, state, "SyncService/RestorePassword", (r, _) => state.Accounts.Restore(r));
            Rpc<ChangeAccountInfoRequest, ResultResponse>(app, state, "SyncService/ChangeAccountInfo", (r, _) => state.Accounts.ChangeAccountInfo(r));
            Rpc<PushRequest, ResultResponse>(app, state, "SyncService/RegisterPushToken", (r, _) => state.Accounts.RegisterPushToken(r));
            Rpc<SyncRequest, SyncResult>(app, state, "SyncService/Sync", (r, _) => state.Sync.Sync(r, state.Accounts.FindBySession(r.SessionKey)));
            // This stub answers LicenseNotFound to every Verify request, whatever the request
            // holds.
            Rpc<VerifyRequest, VerifyResponse>(app, state, "LicenseService/Verify",
                (r, _) => VerifyResponse.CreateBuilder().SetResult(Result.LicenseNotFound).Build());
            Rpc<CurrencyRequest, CurrencyResponse>(app, state, "CurrencyService/Get", (r, _) => Tables.Currencies(r));
            Rpc<PartnersAvailabilityRequest, PartnersAvailabilityResponse>(app, state, "PartnerService/GetPartnersAvailability", (r, _) => Tables.Partners(r));
            Rpc<SelectPatternsRequest, SelectPatternsResponse>(app, state, "SmsPatternService/SelectPatterns", (r, _) => state.Sms.SelectPatterns(r));
            Rpc<GetUpdatesRequest, GetUpdatesResponse>(app, state, "SmsPatternService/GetUpdates", (r, _) => state.Sms.GetUpdates(r));
            Rpc<GetBankRequest, GetBankResponse>(app, state, "BankCenterService/GetBank", (r, _) => state.Sms.GetBank(r));
            Rpc<ServerSmsRequest, ResultResponse>(app, state, "SmsCenterService/SendSmsToServer", (r, _) => state.Sms.Receive(r));
            Rpc<CardsRequest, CardsResponse>(app, state, "CardsService/GetCards", (r, _) => Tables.Cards(r));
            Rpc<GetRemoteConfigRequest, GetRemoteConfigResponse>(app, state, "RemoteConfigService/GetRemoteConfigUpdates", (r, _) => Tables.RemoteConfig(r));
            // ApplyWebGift always fails with Error in this stub; only the request's email is
            // echoed back.
            Rpc<ApplyWebGiftRequest, ApplyWebGiftResponse>(app, state, "WebGiftService/ApplyWebGift",
                (r, _) => ApplyWebGiftResponse.CreateBuilder().SetResult(Result.Error).SetEmail(r.Email).Build());
            Rpc<CheckEmailRequest, CheckEmailResponse>(app, state, "InvitesService/CheckEmail", (r, _) => state.Mail.CheckEmail(r));
            Rpc<InviteRequest, InviteResponse>(app, state, "InvitesService/SendInvites", (r, _) => state.Mail.SendInvites(r));
            Rpc<SubscribeRequest, SubscribeResponse>(app, state, "EmailsCollectionService/Subscribe", (r, _) => state.Mail.Subscribe(r));
            Rpc<SubscribeRequest, ResultResponse>(app, state, "EmailsCollectionService/SendAlternativePaymentInstruction", (r, _) => state.Mail.SendAlternativePaymentInstruction(r));
            Rpc<ShowFinanceAnalyticRequest, ShowFinanceAnalyticResponse>(app, state, "FinanceAnalyticService/ShowFinanceAnalytic",
                (r, http) => state.Analytics.Show(r, $"{http.Request.Scheme}://{http.Request.Host}"));
            app.MapGet("/FinanceAnalytic/{id}", (string id) => state.Analytics.Page(id));
            app.MapGet("/FinanceAnalytic/{id}/image.svg", (string id) => state.Analytics.Image(id));
            return app;
        }

        private static void Rpc<TRequest, TResponse>(WebApplication app, ServerState state, string path, Func<TRequest, HttpContext, TResponse> handle)
        {
            app.MapPost("/" + path, async (HttpContext http) =>
            {
                var body = new MemoryStream();
                await http.Request.Body.CopyToAsync(body);
                body.Position = 0;
                var request = Serializer.Deserialize<TRequest>(body);
                TResponse response;
                lock (state)
                {
                    response = handle(request, http);
                }

                var output = new MemoryStream();
                Serializer.Serialize(output, response);
                http.Response.ContentType = "application/x-protobuf";
                await http.Response.Body.WriteAsync(output.ToArray());
            });
        }
    }

    public class ServerState
    {
        public readonly Outbox Outbox = new Outbox();
        public readonly Accounts Accounts;
        public readonly SyncStore Sync = new SyncStore();
        public readonly SmsCenter Sms = new SmsCenter();
        public readonly MailServices Mail;
        public readonly FinanceAnalytics Analytics = new FinanceAnalytics();

        public ServerState()
        {
            Accounts = new Accounts(Outbox);
            Mail = new MailServices(Outbox);
        }
    }
}
