using CommonModule.Interfaces.PackageDesc.Common;

namespace CommonModule.Interfaces.PackageDesc.PackageCommunication
{
    /// <summary>
    /// Recipient of a package.
    /// </summary>
    public interface IPackageRecepient : ISubjectDesc
    {
    }

    /// <summary>
    /// Sender of a package, read according to its IPackageSenderType.
    /// </summary>
    public interface IPackageSender : ISubjectDesc
    {
    }

    /// <summary>
    /// Type of the package's sender.
    /// </summary>
    public interface IPackageSenderType : ISubjectDesc
    {
    }
}
