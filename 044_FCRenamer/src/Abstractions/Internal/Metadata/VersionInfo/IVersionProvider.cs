/*
 * Exposes the current metadata version string.
 */
namespace FCRenamer.Abstractions.Internal.Metadata.VersionInfo
{
    internal interface IVersionProvider : IMetadata
    {
        string ActualVersion { get; }
    }
}
