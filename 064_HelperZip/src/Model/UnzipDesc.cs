/*
 * Names a folder of extracted data and deletes that folder with all its contents on disposal.
 */
using System.IO;
using Helper.Module.Interfaces.Support;

namespace Helper.Zip.Model
{
    /// <inheritdoc />
    public class UnzipDesc: IUnzipDesc
    {
        /// <inheritdoc />
        public string PathToFolderWithData { get; set; }

        public void Dispose()
        {
            if (Directory.Exists(PathToFolderWithData))
            {
                // Unlike the file-based models, failures here are not caught and reach the caller
                // of Dispose.
                Directory.Delete(PathToFolderWithData, true);
            }
        }
    }
}
