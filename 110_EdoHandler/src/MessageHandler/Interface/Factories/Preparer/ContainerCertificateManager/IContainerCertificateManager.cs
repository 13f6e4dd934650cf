using System.Threading.Tasks;
using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Interface.Factories.Preparer.ContainerCertificateManager
{
    /// <summary>
    /// Adds the certificates of a direction to an outgoing container.
    /// </summary>
    public interface IContainerCertificateManager
    {
        Task AddCertificateInfoAsync(IContainer container, DirectionInfo directionInfo);
    }
}
