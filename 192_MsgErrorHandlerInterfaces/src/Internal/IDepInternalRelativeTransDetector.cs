using Common.Interfaces.Enums;

namespace MsgErrorHandler.Interfaces.Internal
{
    /// <summary>
    /// Detector of one department.
    /// </summary>
    public interface IDepInternalRelativeTransDetector : IInternalRelativeTransDetector
    {
        DepartmentType DepType { get; }
    }
}
