using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandlerFacade.Interface
{
    /// <summary>
    /// Entry point of the host for an incoming container.
    /// </summary>
    public interface IInputMessageHandlerFacade
    {
        Task<IInputMessageHandlerResult> ProcessInputContainer(IInputContainerInfo inputContainerInfo);
    }
}
