/*
 * Compresses or decompresses a stream with gzip into a new stream over a temporary file from the
 * temp folder operator. The result is rewound so callers can read it straight away. Both methods
 * rewind a seekable input first, then log any failure and rethrow it.
 */
using System;
using System.IO;
using System.IO.Compression;
using Common.Interfaces.Support;
using Helper.Module.Interfaces;
using Logger.Interfaces;
using TempFldOperator.Interfaces;

namespace Helper.Zip
{
    public class GzipOperator : IGzipModuleOperator
    {
        private readonly ILogger<GzipOperator> _logger;
        private readonly ITempFldOperator _tempFolderOperator;

        public GzipOperator(ILogger<GzipOperator> logger, ITempFldOperator tempFolderOperator)
            => (_logger, _tempFolderOperator) = (logger, tempFolderOperator);

        public TempDelTxStream GetPacktedStream(Stream sourceStream)
        {
            try
            {
                // Rewinding makes the whole source get compressed; a non-seekable source is read
                // only from its current position.
                if (sourceStream.CanSeek) { sourceStream.Seek(0, SeekOrigin.Begin); }
                
                var result = new TempDelTxStream(_tempFolderOperator.GetPathToTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);

                // leaveOpen is true so result survives disposal of the GZipStream. That disposal
                // writes the final block and footer, so result is complete only after this using
                // ends.
                using (var archive = new GZipStream(result, CompressionMode.Compress, true))
                {
                    sourceStream.CopyTo(archive);
                }

                if (result.CanSeek) { result.Seek(0, SeekOrigin.Begin); }

                return result;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при распаковке gzip!");
                throw;
            }
        }

        public TempDelTxStream UnpackStream(Stream packtedStream)
        {
            try
            {
                if (packtedStream.CanSeek) { packtedStream.Seek(0, SeekOrigin.Begin); }

                var result = new TempDelTxStream(_tempFolderOperator.GetPathToTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);

                // leaveOpen is true so the caller's packed stream stays open after decompression;
                // the caller still owns it.
                using (var archive = new GZipStream(packtedStream, CompressionMode.Decompress, true))
                {
                    archive.CopyTo(result);
                }

                // Without this rewind the caller would read from the end of the decompressed data
                // and get nothing.
                if (result.CanSeek) { result.Seek(0, SeekOrigin.Begin); }

                return result;
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Ошибка при распаковке gzip!");
                throw;
            }
        }
    }
}
