/*
 * Holds a stream over a temporary file with that file's path, and on disposal closes the stream
 * and deletes the file.
 */
using System.IO;
using Helper.Module.Interfaces.Support;

namespace Helper.Zip.Model
{
    /// <inheritdoc />
    public class TempZipData: ITempZipData
    {
        public void Dispose()
        {
            try
            {
                // The stream is closed before deleting so the file is not held open. Any
                // exception, including a null stream, is swallowed and leaves the file in place.
                SourceStream.Dispose();

                if (File.Exists(PathToTempFile)) { File.Delete(PathToTempFile); }
            }
            catch
            {
                //игнорируем ибо не до этого.
            }
        }

        /// <inheritdoc />
        public Stream SourceStream { get; set; }

        /// <inheritdoc cref="ITempZipData" />
        public string PathToTempFile { get; set; }
    }
}
