using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Models.Unformal;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.Container
{
    /// <summary>
    /// Builds an unformal package.
    /// </summary>
    public interface IUnformalContainerBuilder
    {
        Task CreateContainer(IUnformalContainerParams unformalContainerParams);
    }
}
