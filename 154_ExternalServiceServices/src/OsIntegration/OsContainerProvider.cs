/*
 * Builds and unpacks zip containers that are described by a meta.xml entry. GenerateContainer puts
 * a file under a random GUID folder, writes a meta.xml that records that same path, and returns
 * the closed archive with a new random .zip name. ExportFileFromContainer works the other way
 * round: it reads meta.xml, then copies the main image, attachment and main image signature
 * entries it names into temporary files, and reports each path with its bare file name. Failures
 * are logged and end up as missing items or an empty list instead of exceptions.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.OsIntegration;
using ExternalService.Interface.OsIntegration.Models;
using ExternalService.Services.Extensions;
using ExternalService.Services.OsIntegration.Models;
using ExternalService.Services.OsIntegration.Models.Impl;
using ExternalService.Services.OsIntegration.Models.Internal.ContainerDescription;
using Helper.Interfaces.Zip;
using Helper.Interfaces.Zip.Support;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Xml;

namespace ExternalService.Services.OsIntegration
{
    public class OsContainerProvider : IOsContainerProvider
    {
        private readonly ILogger<OsContainerProvider> _logger;
        private readonly IZipOperator _zipOperator;
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        public OsContainerProvider(
            ILogger<OsContainerProvider> logger,
            IZipOperator zipOperator,
            IXmlWithCacheSerializer xmlWithCacheSerializer)
        {
            _logger = logger;
            _zipOperator = zipOperator;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        public async Task<INewImagesInfo> GenerateContainer(Stream fileContentStream, string nameOfFile)
        {
            fileContentStream.SeekToBeginIfCan();
            _logger.LogTrace("Создаем контейнер для файла [" + nameOfFile + "]");

            var zipData = _zipOperator.CreateZip();
            
            // One path is computed and used both inside meta.xml and as the entry name, so the two
            // agree; for nameOfFile scan.pdf it is <guid>\scan.pdf, with a backslash separator.
            var metaFilePathInZip = $"{Guid.NewGuid()}\\{nameOfFile}";

            await _zipOperator.AddToZip(zipData, CreateMetaFile(metaFilePathInZip), "meta.xml");
            await _zipOperator.AddToZip(zipData, fileContentStream, metaFilePathInZip);

            var closeZipWithReturn = _zipOperator.CloseZipWithReturn(zipData);
            
            closeZipWithReturn.SeekToBeginIfCan();

            // The archive name comes from a second Guid.NewGuid call, so it is unrelated to the
            // folder GUID inside the archive.
            return new NewImagesInfo
            {
                ContentStream = closeZipWithReturn,
                FileName = $"{Guid.NewGuid()}.zip"
            };
        }

        public async Task<List<OsExportedFile>> ExportFileFromContainer(
            Stream packageContent)
        {
            // Every exception in the body, including a missing or unreadable meta.xml, is logged
            // and turned into an empty list, so callers cannot tell a broken package from one with
            // no files.
            try
            {
                var fileInfos = new List<OsExportedFile>();

                var zip = _zipOperator.CreateZip(packageContent);

                try
                {
                    // Извлекаем метаинформацию
                    var metaInfoAsObject = DeserializeMeta(await _zipOperator.GetStreamFromZip(zip, "meta.xml"));

                    // If DocFlow is null this line throws and the outer catch returns an empty
                    // list; the chains below are null-conditional, so a missing section only skips
                    // that file.
                    var documents = metaInfoAsObject.DocFlow.Documents;

                    var (tempMainImagePath, mainImageName) = await GetFileInfo(zip, documents?.Document?.Files?.MainImage);

                    // An item is added only when both values are set: GetFileInfo still returns a
                    // name when extraction failed and the path is null, and such items are dropped
                    // here.
                    if (tempMainImagePath != null && mainImageName != null)
                    {
                        fileInfos.Add(new OsExportedFile(OsImportType.MainImage, tempMainImagePath, mainImageName));
                    }

                    var (tempAttachmentPath, attachmentName) = await GetFileInfo(zip, documents?.Document?.Files?.AttachmentImage);

                    if (tempAttachmentPath != null && attachmentName != null)
                    {
                        fileInfos.Add(new OsExportedFile(OsImportType.AttachmentImage, tempAttachmentPath, attachmentName));
                    }

                    var (mainFileSignaturePath, fileSignatureName)  = await GetFileInfo(zip, documents?.Document?.Files?.MainImageSignature);
                    
                    if (mainFileSignaturePath != null && fileSignatureName != null)
                    {
                        fileInfos.Add(new OsExportedFile(OsImportType.MainImageSignature, mainFileSignaturePath, fileSignatureName));
                    }
                }
                finally
                {
                    _zipOperator.CloseZip(zip);    
                }

                return fileInfos;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Ошибка при работе с пакетом документов");
                return new List<OsExportedFile>();
            }
        }


        /// <summary>
        /// Returns (null, null) for an absent description or an empty Path; otherwise it returns
        /// the temporary path, which may be null, and the name from Path.GetFileName, which splits
        /// on the platform's separators: abc\doc.pdf gives doc.pdf on Windows but stays abc\doc.pdf
        /// on Linux.
        /// </summary>
        private async Task<(string, string)> GetFileInfo(IZipIArchiveSourceInfo zip, MainImage? imageDesc)
        {
            if (imageDesc == null)
            {
                return (null, null);
            }
            var imageName = imageDesc.Path;

            if (string.IsNullOrEmpty(imageName))
            {
                return (null, null);
            }

            var tempMainImagePath = await CreateFileAndCopyContentByEntryName(zip, imageDesc.Path);

            return (tempMainImagePath, 
                Path.GetFileName(imageName));
        }

        /// <summary>
        /// Копирует запись архива во временный файл и возвращает путь к нему
        /// </summary>
        private async Task<string> CreateFileAndCopyContentByEntryName(IZipIArchiveSourceInfo zip, string entryName)
        {
            try
            {
                // GetTempFileName already creates a zero-byte file, so OpenOrCreate opens that
                // file; the stream is closed when the method returns, and only the path is handed
                // back.
                var pathToTempFile = Path.GetTempFileName();

                await using var fileStream = new FileStream(pathToTempFile, FileMode.OpenOrCreate,
                    FileAccess.ReadWrite);
                // Entry names are decoded as cp866 and matched case-insensitively. On .NET 5 this
                // code page needs CodePagesEncodingProvider to be registered; otherwise
                // GetEncoding throws, which is caught below and yields null.
                await using var zipStreamInternal = zip
                    .WithEncoding(Encoding.GetEncoding("cp866"))
                    .ZipArchiveInfo.Entries
                    .FirstOrDefault(q =>
                        q.FullName.Equals(entryName, StringComparison.InvariantCultureIgnoreCase))?.Open();

                // The whole FullName is compared, ignoring only case, so separators must agree: a
                // meta Path of a\b.pdf does not match an entry stored as a/b.pdf.
                if (zipStreamInternal == null)
                {
                    _logger.LogTrace("Не найдено ничего по имени [" + entryName + "]");
                    return null;
                }

                zipStreamInternal.SeekToBeginIfCan();

                await zipStreamInternal.CopyToAsync(fileStream);

                zipStreamInternal.SeekToBeginIfCan();

                return pathToTempFile;
            }
            catch (Exception ex)
            {
                // Any failure, including the encoding lookup or the copy, returns null, which
                // GetFileInfo passes on and ExportFileFromContainer then skips.
                _logger.LogError(ex, @$"Ошибка при преобразовании файла из контейнера [{entryName}]");

                return null;
            }
        }

        private Stream CreateMetaFile(string pathToFile)
        {
            // Like cp866 above, windows-1251 is not available on .NET Core and later unless
            // CodePagesEncodingProvider is registered; the description is stamped with local time
            // from DateTime.Now.
            var xmlWithCacheSerializer = _xmlWithCacheSerializer.SerializeXml<RootContainerDesc>(
                RootContainerDesc.Generate(DateTime.Now, pathToFile), Encoding.GetEncoding("windows-1251"));
            xmlWithCacheSerializer.SeekToBeginIfCan();
            return xmlWithCacheSerializer;
        }


        private RootContainerDesc DeserializeMeta(Stream metaStream)
        {
            return _xmlWithCacheSerializer.DeserializeToObject<RootContainerDesc>(metaStream);
        }
    }
}
