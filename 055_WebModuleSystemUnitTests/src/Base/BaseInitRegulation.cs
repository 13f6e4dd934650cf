/*
 * Gives test classes two helpers that open a new dependency-injection scope from the application's
 * service provider, hand the scoped provider to a caller-supplied action, and dispose the scope
 * once that action ends.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Threading.Tasks;
using WebModuleSystem.Cons.TestApp.ImplNativeService;

namespace WebModuleSystem.UnitTests.Base
{
    public class BaseInitRegulation : BaseInitSystem
    {
        protected async Task ScopedServiceProvider(Func<IServiceProvider, Task> serviceProviderAction)
        {
            // The scope is disposed only after the awaited action completes, so scoped services
            // stay alive for the whole asynchronous body.
            using (var scopedService = AppProvider.GetService<IServiceProvider>().CreateScope())
                await serviceProviderAction.Invoke(scopedService.ServiceProvider);
        }

        protected void ScopedServiceProvider(Action<IServiceProvider> serviceProviderAction)
        {
            using (var scopedService = AppProvider.GetService<IServiceProvider>().CreateScope())
                serviceProviderAction.Invoke(scopedService.ServiceProvider);
        }
    }
}
