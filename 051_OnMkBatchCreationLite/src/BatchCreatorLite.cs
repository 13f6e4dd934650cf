/*
 * Builds zip batches that hold a batch_desc.json serialization of the Batch description and,
 * optionally, attachment files read from a folder or from a stream provider keyed by Guid. Both
 * attachment overloads pass a per-document callback to SupportToAdd. SupportToAdd validates the
 * batch, opens the zip, sets aside documents with empty file names, runs the callback for the
 * rest, and writes the description last. The zip operator and stream provider are resolved once in
 * the constructor and shared by every call.
 */
using Helper.Interfaces.Zip;
using Helper.Interfaces.Zip.Support;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using OnlineMK.Models.Common;
using OnlineMK.Models.Common.DocumentInfo;
using OnMkBatchCreationLite.Interface;
using StreamProvider.Abstraction;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.IO;

namespace OnMkBatchCreationLite
{

    public class BatchCreatorLite : IBatchCreatorLite
    {

        private readonly ILogger<BatchCreatorLite> _logger;
        private readonly IZipOperator _zipOperator;
        private readonly IStreamProvider _streamProvider;

        public BatchCreatorLite(ILogger<BatchCreatorLite> logger, IServiceProvider serviceProvider)
        {
            _logger = logger;
            _zipOperator = serviceProvider.GetService<IZipOperator>();
            _streamProvider = serviceProvider.GetService<IStreamProvider>();
        }

        /// <summary>
        /// Создает zip пачку по переданным данным и с добавлением файлов вложений
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        /// <param name="pathToFolder">Путь к папке с файлами вложений</param>
        public Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc, string pathToFolder)
        {
            // With an empty folder path the callback adds nothing, so the zip gets only
            // batch_desc.json, provided some named documents remain.
            return SupportToAdd(batchDesc, async (document, info) =>
            {
                if (string.IsNullOrEmpty(pathToFolder))
                {
                    return;
                }
                // Path.Combine returns FileName unchanged when it is rooted, and '..' segments
                // survive the combine. The containment check is therefore what keeps reads inside
                // the folder: for folder /data/att and name ../x.txt the full path /data/x.txt
                // fails it and is skipped with a warning.
                var filePath = Path.Combine(pathToFolder, document.FileName);
                if (!IsInsideFolder(pathToFolder, filePath))
                {
                    _logger.LogWarning($"Файл находится вне папки вложений [{filePath}]");
                    return;
                }
                // A missing file is skipped with only a trace entry, and its document still stays
                // listed in batch_desc.json.
                if (!File.Exists(filePath))
                {
                    _logger.LogTrace($"Файл не найден по пути [{filePath}]");
                    return;
                }
                _logger.LogTrace($"Файл будет добавлен для отправки [{filePath}]");
                await _zipOperator.AddToZip(info, filePath, document.FileName);
            });
        }

        /// <summary>
        /// Создает zip пачку по переданным данным и с добавлением файлов вложений
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        /// <param name="fileInProviderInfo">Словарь с именем файла в заявке и его хранилищем в провайдере</param>
        public Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc, Dictionary<string, Guid> fileInProviderInfo)
        {
            return SupportToAdd(batchDesc, async (document, info) =>
            {
                // Documents with no entry in the dictionary are skipped but remain in the
                // description.
                if (!fileInProviderInfo.ContainsKey(document.FileName))
                {
                    return;
                }
                var filePath = fileInProviderInfo[document.FileName];
                _logger.LogTrace($"Файл будет добавлен для отправки [{document.FileName}]");
                var content = _streamProvider.Get(filePath);
                // Rewinding makes the zip entry start at the first byte whatever position the
                // stream comes back with; non-seekable streams are added from their current
                // position.
                if (content.CanSeek)
                {
                    content.Seek(0, SeekOrigin.Begin);
                }
                await _zipOperator.AddToZip(info, content, document.FileName);
            });
        }

        /// <summary>
        /// Создает zip пачку по переданным данным
        /// </summary>
        /// <param name="batchDesc">Описание вложений</param>
        public async Task<TxFileStream> CreateDefaultBatchFromDescription(Batch batchDesc)
        {
            // Same checks as the other overloads, but the zip holds only the serialized
            // description.
            CheckBatch(batchDesc);
            var zipInfo = _zipOperator.CreateZip();
            await _zipOperator.AddFileFromValue(zipInfo, batchDesc, "batch_desc.json");
            return _zipOperator.CloseZipWithReturn(zipInfo);
        }


        /// <summary>
        /// Shared pipeline for the attachment overloads: func decides per document what, if
        /// anything, is added to the open zip.
        /// </summary>
        private async Task<TxFileStream> SupportToAdd(Batch batchDesc, Func<Document, IZipIArchiveSourceInfo, Task> func)
        {
            CheckBatch(batchDesc);
            var zipCreateInfo = _zipOperator.CreateZip();
            // Ids are removed after the loop because changing Documents inside the foreach would
            // break its enumerator.
            List<Guid> fileToDelete = new List<Guid>();
            foreach (var document in batchDesc.Documents)
            {
                if (string.IsNullOrEmpty(document.FileName))
                {
                    fileToDelete.Add(document.IdDocument);
                    continue;
                }
                await func(document, zipCreateInfo);
            }
            if (fileToDelete.Any())
            {
                foreach (var idFileToDelete in fileToDelete)
                {
                    _logger.LogWarning($"Документ с идентификатором [{idFileToDelete}] не будет добавлен в пачку так как его имя пустое!");
                    // RemoveAll matches by IdDocument, so any other document sharing that id is
                    // dropped as well. This mutates the caller's Batch.
                    batchDesc.Documents.RemoveAll(q => q.IdDocument.Equals(idFileToDelete));
                }
            }
            // This point is reached when every document had an empty name; the zip is closed
            // before the throw.
            if (!batchDesc.Documents.Any())
            {
                _zipOperator.CloseZip(zipCreateInfo);
                throw new Exception("Данные о документах переданы не правильно либо данные заполнены не корректно. Проверьте данные и заполнить их еще раз!");
            }
            // Written after the removals, so the description lists only documents that had names.
            await _zipOperator.AddFileFromValue(zipCreateInfo, batchDesc, "batch_desc.json");
            return _zipOperator.CloseZipWithReturn(zipCreateInfo);
        }

        private static bool IsInsideFolder(string folder, string filePath)
        {
            var baseFull = Path.GetFullPath(folder);
            // The trailing separator stops prefix matches on sibling folders: /data/att would
            // accept /data/attic/x, while /data/att/ does not. The comparison is ordinal and
            // case-sensitive.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()) && !baseFull.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            var fileFull = Path.GetFullPath(filePath);
            return fileFull.StartsWith(baseFull, StringComparison.Ordinal);
        }

        /// <summary>
        /// Runs before any zip is created and throws ArgumentException for a null batch, a null
        /// document list, or an empty one.
        /// </summary>
        private void CheckBatch(Batch batchDesc)
        {
            if (batchDesc == null)
            {
                throw new ArgumentException("Описание пачки передано пустое!");
            }
            if (batchDesc.Documents == null)
            {
                throw new ArgumentException("Описание документов передано пустое");
            }
            if (!batchDesc.Documents.Any())
            {
                throw new ArgumentException("Не найдено документов для отправки");
            }
        }

    }
}
