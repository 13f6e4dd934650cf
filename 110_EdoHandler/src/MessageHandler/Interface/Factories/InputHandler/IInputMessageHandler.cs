/*
 * Contract for decrypting an incoming container described by IInputContainerInfo and returning the
 * handling result asynchronously.
 */
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.InputHandler
{
    public interface IInputMessageHandler
    {
        Task<IInputMessageHandlerResult> DecryptInputContainer(IInputContainerInfo inputContainerInfo);
    }
}
