/*
 * Runs ContainerHandler for one container inside its own DI scope, so scoped services resolved for
 * it live only for that call.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler;
using EdoHandler.MessageHandler.Interface.Models;
using Microsoft.Extensions.DependencyInjection;

namespace EdoHandler.MessageHandler.Preparer.Container.ContainerHandler
{
    internal class ContainerHandlerFacade : IContainerHandlerFacade
    {
        private readonly IServiceProvider _serviceProvider;

        public ContainerHandlerFacade(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }
        
        public async Task<ContainerHandlerResult> ProcessContainerAsync(IContainerHandlerParams containerHandlerParams)
        {
            {
                // The scope is disposed at the end of this block, after the awaited call has
                // completed, so scoped services stay alive for the whole async run.
                using var sp = _serviceProvider.CreateScope();
                return await sp.ServiceProvider.GetService<IContainerHandler>()
                    .ProcessContainerAsync(containerHandlerParams);
            }
        }
    }
}
