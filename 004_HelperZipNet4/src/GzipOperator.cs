/*
 * Compresses and decompresses GZip data in memory. The stream-based Compress does the work, and
 * the byte-array overload wraps its input in a MemoryStream and passes it on. CompressToByteArray
 * makes the same pass but returns bytes instead of a stream.
 */
using System;
using System.IO;
using System.IO.Compression;
using Helper.Interfaces.Zip;

namespace Helper.Zip.Net4
{
    public class GzipOperator : IGzipOperator
    {
        #region CompressToByteArray

        public byte[] CompressToByteArray(Stream data)
        {
            // Non-seekable input is read from its current position, while seekable input is
            // compressed from its start.
            if (data.CanSeek)
            {
                data.Position = 0;
            }

            using (var compressStream = new MemoryStream())
            {
                // leaveOpen is true, so disposing the GZip stream writes its trailer without
                // closing the buffer that ToArray reads afterwards.
                using (var gZipStream = new GZipStream(compressStream, CompressionMode.Compress, true))
                {
                    data.CopyTo(gZipStream);
                }
                return compressStream.ToArray();
            }
        }

        #endregion

        #region Compress

        public Stream Compress(byte[] data)
        {
            using (var compressStream = new MemoryStream(data))
            {
                compressStream.Seek(0, SeekOrigin.Begin);
                return Compress(compressStream);
            }
        }

        /// <summary>
        /// Users should dispose the result stream
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public Stream Compress(Stream data)
        {
            if (data.CanSeek)
            {
                data.Position = 0;
            }

            // This stream is not disposed here because the caller owns it. It is rewound so that
            // reading starts at the GZip header.
            MemoryStream compressStream = new MemoryStream();
            using (var gZipStream = new GZipStream(compressStream, CompressionMode.Compress, true))
            {
                data.CopyTo(gZipStream);
            }
            compressStream.Seek(0, SeekOrigin.Begin);
            return compressStream;
        }

        #endregion

        #region DecompessToSourceStream

        public void DecompessToSourceStream(byte[] loadedData, Stream result)
        {
            using (var compressStream = new MemoryStream(loadedData))
            {
                using (var gZipStream = new GZipStream(compressStream, CompressionMode.Decompress, true))
                {
                    // Decompressed bytes are written at result's current position, and result is
                    // not rewound afterwards.
                    gZipStream.CopyTo(result);
                }
            }
        }

        #endregion
    }
}
