using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces
{
    /// <summary>
    /// Unpacks the attachments of an incoming container by the service of its department.
    /// </summary>
    public interface IAttachmentsUnpackingServiceFactory
    {
        Task UnpackAttachments(IContainer container);
    }
}
