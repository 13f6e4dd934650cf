namespace ZalneTro.Abstractions.Container.PackageDescription
{
    /// <summary>
    ///     Элемент описания пакета с атрибутом версияФормата
    /// </summary>
    public interface IPackageFormatVersionInfo
    {
        string ElementName { get; }

        string FormatVersion { get; }
    }
}
