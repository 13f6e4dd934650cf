using System.Threading.Tasks;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces
{
    /// <summary>
    /// Unpacks the attachments of an incoming container of one department.
    /// </summary>
    public interface IAttachmentsUnpackingService
    {
        Task UnpackAttachments(IContainer container);
    }
}
