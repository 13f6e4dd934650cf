/*
 * Kinds of file an exported entry can carry, stored on OsExportedFile.
 */
namespace ExternalService.Interface.BaseTypes.Enums
{
    public enum OsImportType
    {
        MainImage,
        MainImageSignature,
        AttachmentImage
    }
}
