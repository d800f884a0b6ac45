/*
 * Adapts Microsoft.Extensions.DependencyInjection's IServiceProvider to IContainerAdapter.
 */
using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;

namespace EvdeRen.Logic
{
    public class ServiceProviderContainerAdapter : IContainerAdapter
    {
        private readonly IServiceProvider provider;

        public ServiceProviderContainerAdapter(IServiceProvider provider)
        {
            this.provider = provider;
        }

        public T Resolve<T>() where T : class
        {
            // GetRequiredService throws InvalidOperationException when T is not registered.
            return provider.GetRequiredService<T>();
        }

        public T[] ResolveAll<T>() where T : class
        {
            // Returns an empty array when nothing is registered for T.
            return provider.GetServices<T>().ToArray();
        }
    }
}
