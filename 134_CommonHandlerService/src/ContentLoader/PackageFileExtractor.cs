/*
 * Unpacks the container stored for an e-mail message into a folder on disk, one entry per
 * document. ExtractPackage asks the common extractor whether the folder already holds files and
 * returns at once if so. Otherwise UnpackContainer reads the message bytes from the e-mail files
 * repository into a temp stream, and PreparePackage loads the container in its own format and
 * writes each document through CopyFile. An unsigned document becomes a single file named after
 * its normalized id; a signed one gets a subfolder holding the document plus its signature files.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.Exception;
using Db.Interfaces.MainDb.Repo.Common;
using Helper.Static.Common.Stream;
using TempFldOperator.Interfaces;
using ZalneTro.Abstractions.Archive;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Temp;

namespace CommonHandler.Service.ContentLoader
{
    public class PackageFileExtractor : IPackageFileExtractor
    {
        private readonly ICommonPackageExtractor _commonPackageExtractor;
        private readonly ITempManager _tempManager;
        private readonly IArchiveUnpackerLite _archiveManagerLite;
        private readonly IContainerLoader _containerLoader;
        private readonly IEmailFilesRepo _emailFilesRepo;

        public PackageFileExtractor(ICommonPackageExtractor commonPackageExtractor, ITempManager tempManager, EdoHandler.Regulations.Interfaces.Handlers.PackageNameParser.IPackageNameParser packageNameParser, IArchiveUnpackerLite archiveManagerLite, IEmailFilesRepo emailFilesRepo, IContainerLoader containerLoader)
        {
            _commonPackageExtractor = commonPackageExtractor;
            _tempManager = tempManager;
            _archiveManagerLite = archiveManagerLite;
            _emailFilesRepo = emailFilesRepo;
            _containerLoader = containerLoader;
        }

        /// <inheritdoc />
        public async Task<string> ExtractPackage(string messageId)
        {
            var actualPath = _commonPackageExtractor.GetPathToActualFolder(messageId);
            // The folder always goes through the check-and-unpack path, so an existing but empty
            // folder is unpacked again.
            return await ExtractPackage(messageId, actualPath);
        }

        public async Task<string> ExtractPackage(string messageId, string pathToFolder)
        {
            // A true result means an earlier extraction left files there, so the repository is not
            // read again.
            if (_commonPackageExtractor.CheckFolderExistOrCreateEmpty(pathToFolder))
            {
                return pathToFolder;
            }

            await UnpackContainer(messageId, pathToFolder);
            return pathToFolder;
        }

        private async Task UnpackContainer(string messageId, string pathTo)
        {
            // Only the first row whose EmailId matches is used; when no row matches,
            // MessageContentNotFoundException is thrown.
            var messageContent = await _emailFilesRepo.GetFirstWhereAsync(q => q.EmailId == messageId);
            if (messageContent == null)
            {
                throw new MessageContentNotFoundException(messageId);
            }

            var contentStream = _tempManager.CreateStream();
            await contentStream.WriteAsync(messageContent.Content);
            // Rewinds the temp stream after writing so the container loader reads it from the
            // first byte.
            contentStream.SeekToBeginIfCan();
            await PreparePackage(pathTo, messageContent.FileName, contentStream);
        }

        private async Task PreparePackage(string resFolder, string originalFileName, Stream containerStream)
        {
            var packageContent = await _containerLoader.LoadUnpackedContainer(originalFileName, containerStream,
                LoadContainerDirection.OwnFormat);
            foreach (var packageDocument in packageContent.Documents)
            {
                // An empty IdDoc makes NormalizeNameForFs throw ArgumentException, which ends the
                // whole extraction.
                var fileName = _commonPackageExtractor.NormalizeNameForFs(packageDocument.IdDoc);
                if (!packageDocument.DigitalSignatures.Any())
                {
                    await CopyFile(Path.Combine(resFolder, fileName), packageDocument.Content,
                        packageDocument.DocumentType.ArchiveType,
                        packageDocument.IsDocCompress);
                    continue;
                }

                // For IdDoc "doc1" the document lands at resFolder/doc1/doc1, beside its
                // signatures.
                var folder = Path.Combine(resFolder, fileName);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                await CopyFile(Path.Combine(folder, fileName), packageDocument.Content,
                    packageDocument.DocumentType.ArchiveType,
                    packageDocument.IsDocCompress);
                var appendixNumber = 1;
                foreach (var signature in packageDocument.DigitalSignatures)
                {
                    // One signature gives doc1.sgn; three give doc1.1.sgn, doc1.2.sgn and
                    // doc1.3.sgn, numbered in list order.
                    var appendixName = Path.Combine(folder, packageDocument.DigitalSignatures.Count == 1
                        ? $"{fileName}.sgn"
                        : $"{fileName}.{appendixNumber}.sgn");
                    appendixNumber++;
                    // Signatures are written as stored and are never decompressed.
                    await CopyFile(appendixName, signature.Content, ArchiveType.None, false);
                }
            }
        }

        /// <summary>
        /// When needUnpack is true, the data comes from a new stream returned by the archive
        /// unpacker for the given archive type, and that stream is disposed here once copied. The
        /// document's own content stream is never disposed; it is only rewound before and after the
        /// copy so it can be read again.
        /// </summary>
        private async Task CopyFile(string resFilePath, Stream content, ArchiveType archiveType, bool needUnpack)
        {
            var sourceStream = needUnpack
                ? await _archiveManagerLite.ExtractFromArchive(content, archiveType)
                : content;

            await using var fileStream = new FileStream(resFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite);
            content.SeekToBeginIfCan();
            await sourceStream.CopyToAsync(fileStream);
            content.SeekToBeginIfCan();
            if (needUnpack)
            {
                await sourceStream.DisposeAsync();
            }
        }
    }
}
