/*
 * Builds the addressing parts of a package from the same transaction build information. Each
 * method builds one part: the recipient, the sender and the sender type. DepartmentType tells
 * which department's variant of these builders an implementation is.
 */
using Common.Interfaces.Enums;
using CommonModule.Interfaces.MsgInterfaces.TransBuildInfo;
using CommonModule.Interfaces.PackageDesc.PackageCommunication;

namespace TransactionBuilder.Interfaces.Filler
{
    /// <summary>
    /// Отправитель, получатель и тип отправителя пакета подразделения.
    /// </summary>
    public interface IDocSourceFiller
    {
        DepartmentType DepartmentType { get; }

        IPackageRecepient CreatePackageRecepient(ITransBuildInfo transBuildInfo);

        IPackageSender CreatePackageSender(ITransBuildInfo transBuildInfo);

        IPackageSenderType CreatePackageSenderType(ITransBuildInfo transBuildInfo);
    }
}
