using EdoHandler.Regulations.Models.DirectionsInfo;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Interfaces.Handlers.PackageSubject
{
    /// <summary>
    /// Fills the subjects of the package of a first transaction.
    /// </summary>
    public interface IPackageSubjectGenerator
    {
        DepartmentType SupportDepartmentType { get; }

        void FillSubjectsForFirstTransPackage(IPackage package, DirectionInfo directionInfo);
    }
}
