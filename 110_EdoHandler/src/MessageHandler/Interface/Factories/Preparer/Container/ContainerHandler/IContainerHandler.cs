using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container.ContainerHandler
{
    /// <summary>
    /// Stores an incoming container that is not an FSS notice.
    /// </summary>
    public interface IContainerHandler
    {
        Task<ContainerHandlerResult> ProcessContainerAsync(IContainerHandlerParams containerHandlerParams);
    }
}
