/*
 * Common base for metadata sources: each names its backing file.
 */
namespace FCRenamer.Abstractions.Internal.Metadata
{
    internal interface IMetadata
    {
        string FileName { get; }
    }
}
