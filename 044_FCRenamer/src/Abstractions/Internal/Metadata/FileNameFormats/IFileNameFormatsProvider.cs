/*
 * Supplies the file name format registered for a given form id.
 */
namespace FCRenamer.Abstractions.Internal.Metadata.FileNameFormats
{
    internal interface IFileNameFormatsProvider : IMetadata
    {
        string GetFileNameFormat(string id);
    }
}
