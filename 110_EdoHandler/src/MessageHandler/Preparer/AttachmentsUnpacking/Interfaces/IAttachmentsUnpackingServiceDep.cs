using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces
{
    /// <summary>
    /// Attachments unpacking service of one department, as the factory collects it.
    /// </summary>
    public interface IAttachmentsUnpackingServiceDep
    {
        DepartmentType SupportDepartmentType { get; }
    }
}
