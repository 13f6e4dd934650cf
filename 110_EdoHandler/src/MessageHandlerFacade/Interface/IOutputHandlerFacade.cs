using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;
using EdoHandler.MessageHandler.Interface.Models.Unformal;

namespace EdoHandler.MessageHandlerFacade.Interface
{
    /// <summary>
    /// Entry point of the host for outgoing, re-signed and unformal containers.
    /// </summary>
    public interface IOutputHandlerFacade
    {
        Task<IOutputHandlerResult> CreateOutputMessageFiles(IContainerCreateParam containerCreateParam);

        Task<IOutputHandlerResult> CreateResign(IResignCreateParamBasedOn createParam);

        Task CreateUnformalPackage(IUnformalContainerParams param);
    }
}
