/*
 * Pairs a temporary file's stream and path with a file name; disposal closes the stream and
 * deletes the file, swallowing any error.
 */
using System.IO;
using Helper.Module.Interfaces.Support;
using Logger.Interfaces;

namespace Helper.Zip.Model
{
    /// <inheritdoc />
    public class ZipDescFile: IZipDescFile
    {
        /// <inheritdoc />
        public void Dispose()
        {
            try
            {
                // The stream is closed only when the file still exists, so if the file is already
                // gone the stream is left open.
                if (File.Exists(PathToTempFile))
                {
                    SourceStream.Dispose();
                    File.Delete(PathToTempFile);
                }
            }
            catch 
            {
                //игнорируем ошибки ибо без разницы здесь.
            }
        }

        /// <inheritdoc />
        public Stream SourceStream { get; set; }

        /// <inheritdoc />
        public string PathToTempFile { get; set; }

        /// <inheritdoc />
        public string NameOfFile { get; set; }
    }
}
