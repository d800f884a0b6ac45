using System;
using System.Net;
using System.Threading.Tasks;
using Proto;
using Xunit;

namespace EvdeRen.Tests.Server
{
    // Sync through the service client against the server replacement, and the client's answer when no server is there.
    [Collection("Server")]
    public class ServerJobsTests
    {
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
            var deviceA = (await Register("boris@example.com", "pw")).Response.SessionKey;
            var deviceB = (await Login("boris@example.com", "pw")).Response.SessionKey;

            var firstA = await Sync(SyncRequest.CreateBuilder().SetSessionKey(deviceA)
                .AddRangeCategories(new[] { Category("cat-1", "Food", 100) })
                .AddRangeTransactions(new[] { TransactionProto.CreateBuilder().SetUId("tr-1").SetDestinationUId("cat-1").SetSourceAmount(250).SetTimestamp(100).BuildPartial() }));
            Assert.Equal("state", firstA.UserState);
            Assert.Empty(firstA.Response.CategoriesList);

            var firstB = await Sync(SyncRequest.CreateBuilder().SetSessionKey(deviceB)
                .AddRangeTagsNew(new[] { TagNewProto.CreateBuilder().SetUid("tag-1").SetName("cafe").SetTimestamp(110).BuildPartial() })
                .AddRangeCategories(new[] { Category("cat-1", "Old name", 50) }));
            Assert.Equal("Food", Assert.Single(firstB.Response.CategoriesList).Name);
            Assert.Equal(250, Assert.Single(firstB.Response.TransactionsList).SourceAmount);
            Assert.Empty(firstB.Response.TagsNewList);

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
        public async Task CallWithoutServer_CompletesWithConnectionError()
        {
            var url = Environment.GetEnvironmentVariable("EVDEREN_SERVER_URL");
            Environment.SetEnvironmentVariable("EVDEREN_SERVER_URL", "http://127.0.0.1:1");
            try
            {
                var e = await Login("anna@example.com", "secret");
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
