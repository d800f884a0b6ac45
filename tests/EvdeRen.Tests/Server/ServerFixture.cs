/*
 * Runs one server for the whole "Server" collection and provides helpers that turn callback-based
 * and event-based client calls into awaitable tasks with a timeout.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using EvdeRen.Server;
using Microsoft.AspNetCore.Builder;
using Xunit;

namespace EvdeRen.Tests.Server
{
    // Starts the server replacement on a free loopback port and points the app's clients at it.
    public sealed class ServerFixture : IDisposable
    {
        private readonly WebApplication app;
        private readonly string previousUrl = Environment.GetEnvironmentVariable("EVDEREN_SERVER_URL");

        public ServerFixture()
        {
            app = ServerApp.Create(new[] { "--urls", "http://127.0.0.1:0" });
            // The URL is read only after the start, because with port 0 the bound port is known
            // only once the server listens.
            app.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("EVDEREN_SERVER_URL", app.Urls.First());
        }

        public static async Task<T> Wait<T>(Action<Action<T>> start)
        {
            // Continuations run asynchronously so the awaiting test does not resume inline on the
            // client's callback thread. TrySetResult lets repeated callbacks pass silently, such
            // as handlers left on a reused client.
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            start(e => done.TrySetResult(e));
            // If the callback never arrives, the test fails with a TimeoutException after 15
            // seconds.
            return await done.Task.WaitAsync(TimeSpan.FromSeconds(15));
        }

        public static Task<TArgs> Call<TArgs>(Action<EventHandler<TArgs>> subscribe, Action start) =>
            Wait<TArgs>(done =>
            {
                // The handler is subscribed before the call starts, so a quick completion cannot
                // be missed.
                subscribe((_, e) => done(e));
                start();
            });

        public void Dispose()
        {
            // Puts back whatever address was set before the collection ran.
            Environment.SetEnvironmentVariable("EVDEREN_SERVER_URL", previousUrl);
            app.StopAsync().GetAwaiter().GetResult();
        }
    }

    // Alone, as the server address is process-wide.
    [CollectionDefinition("Server", DisableParallelization = true)]
    public class ServerCollection : ICollectionFixture<ServerFixture>
    {
    }
}
