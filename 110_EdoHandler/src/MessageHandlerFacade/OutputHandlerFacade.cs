/*
 * Entry point for outgoing work: each method opens its own DI scope, resolves one service from it
 * and awaits a single call, producing a ready message, a resign message, or an unformal package
 * through IUnformalContainerBuilder. Scoped services are therefore never shared between two calls.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.OutputHandler;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Container;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Interface.Models.Unformal;
using EdoHandler.MessageHandlerFacade.Interface;
using Microsoft.Extensions.DependencyInjection;

namespace EdoHandler.MessageHandlerFacade
{
    internal class OutputHandlerFacade : IOutputHandlerFacade
    {
        private readonly IServiceProvider _serviceProvider;

        public OutputHandlerFacade(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<IOutputHandlerResult> CreateOutputMessageFiles(
            IContainerCreateParam containerCreateParam)
        {
            // Awaiting inside the using keeps the scope alive until the handler finishes; the
            // scope and its scoped services are disposed afterwards.
            using var sp = _serviceProvider.CreateScope();
            return await sp.ServiceProvider
                .GetService<IOutputMessageHandler>()
                .CreateReadyMessage(containerCreateParam);
        }

        public async Task<IOutputHandlerResult> CreateResign(IResignCreateParamBasedOn createParam)
        {
            using var sp = _serviceProvider.CreateScope();
            return await sp.ServiceProvider
                .GetService<IOutputMessageHandler>()
                .CreateResignMessage(createParam);
        }

        /// <summary>
        /// Returns no result; callers only observe completion or an exception from CreateContainer.
        /// </summary>
        public async Task CreateUnformalPackage(IUnformalContainerParams param)
        {
            using var sp = _serviceProvider.CreateScope();
            await sp.ServiceProvider
                .GetService<IUnformalContainerBuilder>()
                .CreateContainer(param);
        }
    }
}
