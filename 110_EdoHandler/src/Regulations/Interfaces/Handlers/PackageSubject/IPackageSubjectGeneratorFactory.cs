using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Interfaces.Handlers.PackageSubject
{
    /// <summary>
    /// Gives the package subject generator of a department.
    /// </summary>
    public interface IPackageSubjectGeneratorFactory
    {
        IPackageSubjectGenerator GetGenerator(DepartmentType department);
    }
}
