using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container
{
    /// <summary>
    /// Builds outgoing and answer containers.
    /// </summary>
    public interface IContainerBuilder
    {
        Task<IContainer> CreateContainerAsync(IContainerCreateParam containerCreateParam);

        Task<IContainer> CreateAnswerContainerAsync(IContainer original, string boxName, Dictionary mainDocumentDictionary);
    }
}
