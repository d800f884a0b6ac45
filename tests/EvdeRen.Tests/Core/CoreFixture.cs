/*
 * Gives each test its own data folder and container. The constructor points Device.DataDir at the
 * folder, registers the database, loggers and analytics by hand and the discovered service classes
 * by reflection, then publishes the provider through the static IoCContainer, which Get reads
 * from. Device.DataDir and IoCContainer.Container are static, so the last fixture built is the one
 * all code sees. Dispose releases the provider, then deletes the folder.
 */
using System.Reflection;
using Android.Host;
using EvdeRen.Data;
using EvdeRen.Logic;
using Evderen.Services.CommonLogic.Budgeting;
using Evderen.Services.CommonLogic.Currencies;
using Microsoft.Extensions.DependencyInjection;

namespace EvdeRen.Tests.Core
{
    // The core services joined as the composition root joins them: every class of 002/004 registered as a singleton
    // under its own interfaces (the real one where a Blank*/Apple* twin exists), over a temp SQLite file and
    // the stand-in's SharedPreferences in a temp data folder. Only the 001 analytics and logger are replaced.
    public sealed class CoreFixture : IDisposable
    {
        /// <summary>
        /// A fresh GUID per fixture keeps the databases and preference files of different fixtures
        /// apart.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "evderen-core-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The same instance goes under both logger interfaces, so errors reported from either
        /// assembly collect in one Errors list.
        /// </summary>
        public readonly TestLogger Logger = new TestLogger();
        readonly ServiceProvider provider;

        public CoreFixture()
        {
            Directory.CreateDirectory(Folder);
            Device.DataDir = Folder;
            var services = new ServiceCollection();
            var dbPath = Path.Combine(Folder, "evderen.db");
            // Registered through a factory with the temp path, which is why ServiceTypes leaves
            // DbManager out. The database object is made on first resolve.
            services.AddSingleton<IDbManager>(_ => new DbManager(dbPath));
            services.AddSingleton<EvdeRen.Data.Common.ILogger>(Logger);
            services.AddSingleton<Evderen.Services.CommonLogic.Interfaces.ILogger>(Logger);
            services.AddSingleton<IAnalyticsService>(new TestAnalytics());
            foreach (var type in ServiceTypes())
            {
                // Each class is a singleton under its own type, and each of its interfaces from
                // the two own assemblies forwards to that registration. So all interfaces of a
                // class share one instance, and outside interfaces such as IDisposable are not
                // registered.
                services.AddSingleton(type);
                foreach (var service in type.GetInterfaces().Where(i => Own(i.Assembly)))
                {
                    services.AddSingleton(service, p => p.GetRequiredService(type));
                }
            }

            provider = services.BuildServiceProvider();
            // Code that resolves through the static container gets this same provider.
            IoCContainer.Container = new ServiceProviderContainerAdapter(provider);
        }

        public T Get<T>() where T : class => IoCContainer.Container.Resolve<T>();

        public void Dispose()
        {
            // The provider is disposed first, which disposes the singletons it created, before the
            // folder holding the database file is removed.
            provider.Dispose();
            Directory.Delete(Folder, true);
        }

        static bool Own(Assembly assembly) =>
            assembly == typeof(SettingsService).Assembly || assembly == typeof(BudgetAmountService).Assembly;

        /// <summary>
        /// Keeps concrete public classes with a constructor that serve at least one own interface.
        /// It skips the Blank* and Apple* twins, CurrencyRateService, and DbManager, which is
        /// registered by hand above.
        /// </summary>
        static IEnumerable<Type> ServiceTypes() =>
            typeof(SettingsService).Assembly.GetTypes().Concat(typeof(BudgetAmountService).Assembly.GetTypes())
                .Where(t => t.IsClass && t.IsPublic && !t.IsAbstract && !t.IsGenericTypeDefinition
                            && t.GetConstructors().Any() && t.GetInterfaces().Any(i => Own(i.Assembly))
                            && !t.Name.StartsWith("Blank") && !t.Name.StartsWith("Apple")
                            && t != typeof(CurrencyRateService) && t != typeof(DbManager));
    }

    /// <summary>
    /// Records each exception and drops the message, so a test can inspect Errors.
    /// </summary>
    public class TestLogger : EvdeRen.Data.Common.ILogger, Evderen.Services.CommonLogic.Interfaces.ILogger
    {
        public readonly List<Exception> Errors = new List<Exception>();

        public void Report(Exception exception, string message = null) => Errors.Add(exception);

        public void Error(string message, Exception exception) => Errors.Add(exception);
    }

    /// <summary>
    /// Analytics in which every call does nothing.
    /// </summary>
    class TestAnalytics : IAnalyticsService
    {
        public void LogEvent(AnalyticEventEnum eventName, string param) { }
        public void LogEvent(AnalyticEventEnum eventName, Dictionary<string, string> param = null) { }
        public void LogRevenue(global::Android.Content.Context context, double revenue, string currency, string transactionId) { }
        public void StartTimedEvent(AnalyticEventEnum eventName) { }
        public void EndTimedEvent(AnalyticEventEnum eventName) { }
    }
}
