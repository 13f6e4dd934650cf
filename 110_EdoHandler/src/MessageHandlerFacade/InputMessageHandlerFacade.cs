/*
 * Entry point for incoming containers: each call opens a new DI scope, resolves
 * IInputMessageHandler from it and awaits DecryptInputContainer, so scoped services live for one
 * container only.
 */
using System;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.InputHandler;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandlerFacade.Interface;
using Microsoft.Extensions.DependencyInjection;

namespace EdoHandler.MessageHandlerFacade
{
    public class InputMessageHandlerFacade : IInputMessageHandlerFacade
    {
        private readonly IServiceProvider _serviceProvider;

        public InputMessageHandlerFacade(IServiceProvider serviceProvider)
        {
            _serviceProvider = serviceProvider;
        }

        public async Task<IInputMessageHandlerResult> ProcessInputContainer(
            IInputContainerInfo inputContainerInfo)
        {
            // The using declaration disposes the scope at method end, after the awaited call
            // finishes, so the handler never runs on a disposed scope.
            using var sp = _serviceProvider.CreateScope();
            return await sp.ServiceProvider
                .GetService<IInputMessageHandler>()
                .DecryptInputContainer(inputContainerInfo);
        }
    }
}
