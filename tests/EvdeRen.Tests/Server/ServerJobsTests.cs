/*
 * Exercises the service clients directly with hand-built protobuf requests. Sign-up and sign-in
 * give session keys, and sync exchanges categories, transactions and tags between two sessions of
 * one account. The currency and SMS calls are checked for plausible answers. Each client
 * completion is an event, and the private helpers subscribe a handler and start the call through
 * ServerFixture.Call. xUnit creates a new instance for each test, so the sync client and its
 * handlers last for one test only.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using EvdeRen.Data.Sms;
using EvdeRen.Logic.Sms.Converter;
using EvdeRen.Logic.Sms.Protocol;
using Evderen.Services.CommonLogic.Sms.Parser;
using Proto;
using Xunit;

namespace EvdeRen.Tests.Server
{
    // Sync, currency rates and SMS pattern selection through the service clients and the SMS protocol, against the server replacement.
    [Collection("Server")]
    public class ServerJobsTests
    {
        /// <summary>
        /// Shared by the helpers below. Every call adds another handler that is never removed, so
        /// earlier handlers fire again on later completions; their tasks are already completed, so
        /// those calls are ignored.
        /// </summary>
        private readonly SyncServiceClient sync = new SyncServiceClient();

        private Task<RegisterAndroidCompletedEventArgs> Register(string email, string password) =>
            ServerFixture.Call<RegisterAndroidCompletedEventArgs>(h => sync.RegisterAndroidCompleted += h,
                () => sync.RegisterAndroidAsync(RegisterRequest.CreateBuilder().SetEmail(email).SetPassword(password).SetDeviceUId("device-a").SetLang("en").BuildPartial()));

        private Task<LoginAndroidCompletedEventArgs> Login(string email, string password) =>
            ServerFixture.Call<LoginAndroidCompletedEventArgs>(h => sync.LoginAndroidCompleted += h,
                () => sync.LoginAndroidAsync(LoginRequest.CreateBuilder().SetEmail(email).SetPassword(password).SetDeviceUId("device-b").BuildPartial()));

        private Task<SyncCompletedEventArgs> Sync(SyncRequest.Builder request) =>
            ServerFixture.Call<SyncCompletedEventArgs>(h => sync.SyncCompleted += h, () => sync.SyncAsync(request.BuildPartial(), "state"));

        private static CategoryProto Category(string uid, string name, long timestamp) =>
            CategoryProto.CreateBuilder().SetUId(uid).SetName(name).SetCurrencyId("RUB").SetTimestamp(timestamp).BuildPartial();

        [Fact]
        public async Task Sync_ChangesOfTwoDevicesMeetThroughTheServer()
        {
            // Both session keys belong to the same account, one for each device id.
            var deviceA = (await Register("boris@example.com", "pw")).Response.SessionKey;
            var deviceB = (await Login("boris@example.com", "pw")).Response.SessionKey;

            var firstA = await Sync(SyncRequest.CreateBuilder().SetSessionKey(deviceA)
                .AddRangeCategories(new[] { Category("cat-1", "Food", 100) })
                .AddRangeTransactions(new[] { TransactionProto.CreateBuilder().SetUId("tr-1").SetDestinationUId("cat-1").SetSourceAmount(250).SetTimestamp(100).BuildPartial() }));
            // The user state passed to SyncAsync comes back unchanged in the completion.
            Assert.Equal("state", firstA.UserState);
            // Device A's own changes are not echoed back, and nothing else is stored yet.
            Assert.Empty(firstA.Response.CategoriesList);

            var firstB = await Sync(SyncRequest.CreateBuilder().SetSessionKey(deviceB)
                .AddRangeTagsNew(new[] { TagNewProto.CreateBuilder().SetUid("tag-1").SetName("cafe").SetTimestamp(110).BuildPartial() })
                .AddRangeCategories(new[] { Category("cat-1", "Old name", 50) }));
            // B's copy of cat-1 carries timestamp 50, older than A's 100, so the server's answer
            // keeps "Food" rather than "Old name". B's own tag is not returned to it either.
            Assert.Equal("Food", Assert.Single(firstB.Response.CategoriesList).Name);
            Assert.Equal(250, Assert.Single(firstB.Response.TransactionsList).SourceAmount);
            Assert.Empty(firstB.Response.TagsNewList);

            // With the timestamp from its first sync, A receives only what changed since then: B's
            // tag. It gets neither its own category and transaction nor B's older copy of the
            // category.
            var secondA = await Sync(SyncRequest.CreateBuilder().SetSessionKey(deviceA).SetLastSyncTimestamp(firstA.Response.LastSyncTimestamp));
            Assert.Equal("cafe", Assert.Single(secondA.Response.TagsNewList).Name);
            Assert.Empty(secondA.Response.CategoriesList);
            Assert.Empty(secondA.Response.TransactionsList);
        }

        [Fact]
        public async Task Sync_WithUnknownSessionIsRefused()
        {
            var e = await Sync(SyncRequest.CreateBuilder().SetSessionKey("nobody"));
            Assert.Equal(Result.InvalidSessionKey, e.Result);
        }

        [Fact]
        public async Task CurrencyRates_Arrive()
        {
            var client = new CurrencyServiceClient();
            var e = await ServerFixture.Call<GetCompletedEventArgs>(h => client.GetCompleted += h,
                () => client.GetAsync(CurrencyRequest.CreateBuilder().SetTimeStamp(DateTime.Now.Ticks).BuildPartial()));

            Assert.Equal(Result.OK, e.Result);
            var rates = e.Response.CurrenciesList.ToDictionary(c => c.CurrencyId, c => c.Value);
            // USD is the base with rate 1. The other checks only require EUR to be positive and
            // RUB to be above EUR, so exact rates are not pinned.
            Assert.Equal(1, rates["USD"]);
            Assert.True(rates["EUR"] > 0 && rates["RUB"] > rates["EUR"]);
        }

        [Fact]
        public async Task SmsPatterns_AreSelectedByTheBanksSmsTexts()
        {
            var converter = new SmsProtocolConverter(new BankConverter());
            var protocol = new SmsProtocol(converter);
            // GetBank is called with the key "900". The bank proto is converted to read the uid
            // used for both the SMS and the pattern selection.
            var bank = await ServerFixture.Wait<GetBankCompletedEventArgs>(done => protocol.GetBank("900", e => done(e)));
            Assert.Equal(RequestResult.Ok, bank.Response.Result);
            var bankId = converter.FromBankProto(bank.Response.Bank).Uid;

            // Once this SMS text has been sent for the bank, the selection is expected to include
            // expense and amount patterns and no income pattern.
            var sms = new SmsMetaInfo { Uid = "sms-1", BankUid = bankId, Message = "VISA1234 Покупка 250.00р MAGNIT Баланс: 1000р" };
            // Only the arrival of a response is checked here, not its content.
            Assert.True((await ServerFixture.Wait<SendSmsToServerCompletedEventArgs>(done => protocol.SendSmsMetaInfo(new[] { sms }, e => done(e)))).HasResponse);

            var selected = await ServerFixture.Wait<SelectPatternsCompletedEventArgs>(done => protocol.SelectPatterns(bankId, e => done(e)));
            Assert.Equal(bankId, selected.Response.BankId);
            var purposes = selected.Response.PatternsList.Select(p => converter.FromPatternProto(p).Purpose).ToList();
            Assert.Contains(PatternPurpose.Expense, purposes);
            Assert.Contains(PatternPurpose.Amount, purposes);
            Assert.DoesNotContain(PatternPurpose.Income, purposes);
        }

        [Fact]
        public async Task CallWithoutServer_CompletesWithConnectionError()
        {
            var url = Environment.GetEnvironmentVariable("EVDEREN_SERVER_URL");
            // Nothing is expected to listen on loopback port 1, so the client's connection fails.
            // The finally block restores the fixture's address for the tests that follow.
            Environment.SetEnvironmentVariable("EVDEREN_SERVER_URL", "http://127.0.0.1:1");
            try
            {
                var e = await Login("anna@example.com", "secret");
                // A failed call still completes through the event, with no response and the
                // WebException in Error.
                Assert.False(e.HasResponse);
                Assert.Equal(WebExceptionStatus.ConnectFailure, Assert.IsType<WebException>(e.Error).Status);
            }
            finally
            {
                Environment.SetEnvironmentVariable("EVDEREN_SERVER_URL", url);
            }
        }
    }
}
