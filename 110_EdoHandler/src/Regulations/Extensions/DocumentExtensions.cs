using ZalneTro.Abstractions.Container.PackageDescription;

namespace EdoHandler.Regulations.Extensions
{
    /// <summary>
    /// Names of container documents.
    /// </summary>
    public static class DocumentExtensions
    {
        /// <summary>
        /// The name the document was given by its sender (the name the format check and its result
        /// dictionaries use), or its file name in the container where it has none.
        /// </summary>
        public static string GetDocumentName(this IDocumentWithContent document)
        {
            return string.IsNullOrEmpty(document.OriginalFileName) ? document.FileName : document.OriginalFileName;
        }
    }
}
