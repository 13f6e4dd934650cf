/*
 * Contract for producing outgoing messages: a ready message from container creation parameters, or
 * a resign message from IResignCreateParamBasedOn parameters.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.OutputHandler
{
    public interface IOutputMessageHandler
    {
        Task<IOutputHandlerResult> CreateReadyMessage(IContainerCreateParam containerCreateParams);

        Task<IOutputHandlerResult> CreateResignMessage(IResignCreateParamBasedOn createParams);
    }
}
