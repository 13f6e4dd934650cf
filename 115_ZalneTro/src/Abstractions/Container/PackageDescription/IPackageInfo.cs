using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Ведомство и версия формата, прочитанные из описания пакета
    /// </summary>
    public interface IPackageInfo
    {
        DepartmentType Department { get; }

        IPackageFormatVersionInfo PackageFormatVersion { get; }
    }
}
