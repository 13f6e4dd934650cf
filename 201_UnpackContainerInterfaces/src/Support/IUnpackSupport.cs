/*
 * Unpacks zipped document content, saves it under a given file name and extension, and settles the
 * file names of documents.
 */
using CommonModule.Interfaces.PackageDesc.Common;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using Helper.Module.Interfaces.Support;

namespace UnpackContainer.Interfaces.Support
{
    /// <summary>
    /// Распаковка и сохранение документов пакета.
    /// </summary>
    public interface IUnpackSupport
    {
        /// <summary>
        /// Returns the zip description and passes the saved content out through createdContent; the
        /// next overload returns only that content.
        /// </summary>
        IZipDescFile UnpackAndSaveDataFromZip(IContent sourceContent, out IContent createdContent, string fileName, string ext = "");

        IContent UnpackAndSaveDataFromZip(IContent sourceContent, string fileName, string ext = "");

        /// <summary>
        /// sourceName may be null; ext defaults to ".xml".
        /// </summary>
        string ConfirmFileName(string? sourceName, ITypeOf typeOf, string ext = ".xml");
    }
}
