/*
 * Moves document content between the file provider and base64 strings. One method reads a stored
 * document's stream from its start and returns the bytes as base64. The other decodes a base64
 * string, stores the bytes as a new ".bin" document and returns the descriptor that locates it.
 */
using System.IO;
using CommonModule.Interfaces.PackageDesc.DocDesc;
using CryptoOperations.Interfaces.Support;
using FileProvider.Interfaces;
using Helper.Static.Common.Stream;
using Logger.Interfaces;
using MessageBroker.Messages.Dto.PackageDesc.DocDesc;

namespace CryptoOperations.Support
{
    public class CryptoSupport : ICryptoSupport
    {
        private readonly ILogger<CryptoSupport> _logger;
        private readonly IFileProvider _fileProvider;


        public CryptoSupport(IFileProvider fileProvider, ILogger<CryptoSupport> logger)
        {
            _fileProvider = fileProvider;
            _logger = logger;
        }

        /// <summary>
        /// Получения подписанных данных из файла документа (в виде строки в base64)
        /// </summary>
        /// <param name="contentInfo">Информация о документе</param>
        public string GetContentInBase64FromFileStr(IContent contentInfo)
        {
            try
            {
                // The stream comes from the provider and is disposed by this using block once it
                // has been read.
                using (var fileStream = _fileProvider.GetDocStream(contentInfo))
                {
                    // The read starts at the current position. A stream that cannot seek is read
                    // from where it stands, so a warning is logged.
                    if (!fileStream.CanSeek)
                        _logger.LogWarn("Данные для критографии не возможно считать полностью");

                    // Rewinding makes sure the whole document is encoded, even when the stream was
                    // already read before.
                    if (fileStream.CanSeek)
                        fileStream.Seek(0, SeekOrigin.Begin);
                    
                    var fileData = fileStream.GetBytesFromStream();
             
                    // Every 3 bytes become 4 characters, so for example a 10-byte file gives a
                    // 16-character string with padding.
                    return System.Convert.ToBase64String(fileData);
                }
            }
            catch (System.Exception e)
            {
                _logger.LogError(e, "Ошибка при получении информации о документе в формате Base64");
                throw;
            }
        }

        public IContent SaveContentToFileProvider(string contentToSave)
        {
            // Two separate Guids are drawn, so the internal id and the file name do not match.
            var newStorageContent = new Content()
            {
                FileExtention = ".bin",
                InternalDocId = System.Guid.NewGuid(),
                OriginalFileName = $"{System.Guid.NewGuid()}.bin"
            };

            // An invalid or null string makes the decode throw before anything is saved, and that
            // exception is not logged here.
            using (var fileStream = new MemoryStream(System.Convert.FromBase64String(contentToSave)))
            {
                _fileProvider.SaveDocToStorage(newStorageContent, fileStream);
            }

            return newStorageContent;
        }
    }
}
