using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// Runs the container handler in a scope of its own.
    /// </summary>
    public interface IContainerHandlerFacade
    {
        Task<ContainerHandlerResult> ProcessContainerAsync(IContainerHandlerParams containerHandlerParams);
    }
}
