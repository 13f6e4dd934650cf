/*
 * Gzip-compresses or decompresses a stream into a fresh temporary file from the temp-folder
 * operator, and returns that file as a TempDelTxStream rewound to its start. Both directions first
 * rewind a seekable input, then copy through a GZipStream, and log and rethrow any error. Compress
 * offers the compression path as an already completed Task.
 */
using Common.Interfaces.Support;
using Helper.Interfaces.Zip;
using Helper.Module.Interfaces;
using Microsoft.Extensions.Logging;
using System;
using System.IO;
using System.IO.Compression;
using System.Threading.Tasks;
using TempFldOperator.Interfaces;

namespace ZipNetHelper
{
    public class GzipOperator : IGzipModuleOperator, IGzipOperator
    {
        private readonly ILogger<GzipOperator> _logger;
        private readonly ITempFldOperator _tempFolderOperator;

        public GzipOperator(ILogger<GzipOperator> logger,  ITempFldOperator tempFolderOperator)
        {
            _logger = logger;
            _tempFolderOperator = tempFolderOperator;
        }

        /// <summary>
        /// The caller owns the returned stream, and the input stays open because the GZipStream
        /// wraps only the output.
        /// </summary>
        public TempDelTxStream GetPacktedStream(Stream sourceStream)
        {
            try
            {

                if(sourceStream.CanSeek)
                    sourceStream.Seek(0, SeekOrigin.Begin);

                var fileStream = new TempDelTxStream(_tempFolderOperator.GetPathToTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
            
                // leaveOpen is true, so disposing the GZipStream writes the final gzip block and
                // footer without closing the temp file; the rewind below must come after this
                // block, or the result would be truncated.
                using (GZipStream compressionStream = new GZipStream(fileStream, CompressionMode.Compress, true))
                {
                    sourceStream.CopyTo(compressionStream);
                }

                if(fileStream.CanSeek)
                    fileStream.Seek(0, SeekOrigin.Begin);

                return fileStream;
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Ошибка при распаковке gzip!");
                throw;
            }
        }

        public TempDelTxStream UnpackStream(Stream packtedStream)
        {
            try
            {

                if(packtedStream.CanSeek)
                    packtedStream.Seek(0, SeekOrigin.Begin);

                var fileStream = new TempDelTxStream(_tempFolderOperator.GetPathToTempFile(), FileMode.OpenOrCreate, FileAccess.ReadWrite);

                // Here the GZipStream wraps the input instead, and leaveOpen keeps the caller's
                // packed stream usable afterwards.
                using (GZipStream compressionStream = new GZipStream(packtedStream, CompressionMode.Decompress, true))
                {
                    compressionStream.CopyTo(fileStream);
                }

                if(fileStream.CanSeek)
                    fileStream.Seek(0, SeekOrigin.Begin);

                return fileStream;
            }
            catch(Exception ex)
            {
                _logger.LogError(ex, "Ошибка при распаковке gzip!");
                throw;
            }
        }

        public Task<Stream> Compress(Stream data) => Task.FromResult<Stream>(GetPacktedStream(data));
    }
}
