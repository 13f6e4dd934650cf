/*
 * Resolves message content, signed archives, visualizations and certificates to readable streams
 * on disk. Message content lives in the folder PackageExtractor gives for a message id, and
 * CheckToAvailable extracts the package again through a fresh DI scope when needed. Visualizations
 * and certificates are read from the session's temporary folder. A content id maps either to a
 * file or to a folder of the same normalized name that holds the file plus its .sgn signatures.
 * The FileStreams returned are open for reading and are left to the caller to dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CommonHandler.Interface.ContentLoader;
using CommonHandler.Interface.Exception;
using Common.Interfaces.Exceptions;
using Helper.Interfaces.Zip;
using Helper.Interfaces.Zip.Support;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using TempFldOperator.Interfaces;
using ZalneTro;

namespace Services.Shared
{
    public class ContentPreparerBase : IContentPreparer
    {
        private readonly IServiceProvider _serviceProvider;

        public ContentPreparerBase(ILogger<ContentPreparerBase> logger,
            ICommonPackageExtractor packageExtractor, IServiceProvider serviceProvider,
            IZipOperator zipOperator, ITempFldOperator tempFldOperator)
        {
            Logger = logger;
            PackageExtractor = packageExtractor;
            _serviceProvider = serviceProvider;

            ZipOperator = zipOperator;
            TempFldOperator = tempFldOperator;
        }

        protected ILogger<ContentPreparerBase> Logger { get; }
        protected ICommonPackageExtractor PackageExtractor { get; }
        protected ITempFldOperator TempFldOperator { get; }
        protected IZipOperator ZipOperator { get; }

        /// <summary>
        /// Returns the caller's name unchanged, together with the raw content stream from
        /// GetContent.
        /// </summary>
        public async Task<(string, Stream)> GetDocContent(string messageId, string contentId,
            string originalContentName)
        {
            var resFileName = originalContentName;
            var resStreamWithSign = await GetContent(messageId, contentId);

            return (resFileName, resStreamWithSign);
        }

        public async Task<(string, Stream)> GetArchiveWithSign(string messageId, string contentId,
            string resultContainerFileName)
        {
            var extractedPathToMessage = await CheckToAvailable(messageId);
            var pathToDir = Path.Combine(extractedPathToMessage, PackageExtractor.NormalizeNameForFs(contentId));

            // With no folder of that name, the content is taken to be a single file at pathToDir
            // itself. With a folder, the content file is inside it under the same normalized name.
            var pathToFile = pathToDir;
            var isFolder = false;

            if (Directory.Exists(pathToDir))
            {
                pathToFile = Path.Combine(pathToDir, PackageExtractor.NormalizeNameForFs(contentId));
                isFolder = true;
            }

            var originalFileName = resultContainerFileName;

            // The archive entry is named after the container name without ".zip", e.g.
            // "doc.pdf.zip" gives the entry "doc.pdf". The suffix check ignores case.
            if (originalFileName.EndsWith(".zip", StringComparison.InvariantCultureIgnoreCase))
            {
                originalFileName = resultContainerFileName.Substring(0, resultContainerFileName.Length - 4);
            }

            // The file case zips only the content, while the folder case also adds the signature
            // files.
            if (isFolder == false)
            {
                if (File.Exists(pathToFile) == false)
                {
                    throw new ContentNotFoundException(messageId, contentId);
                }

                var core = ZipOperator.CreateZip();
                await ZipOperator.AddToZip(core, pathToFile, originalFileName);

                return (resultContainerFileName, ZipOperator.CloseZipWithReturn(core));
            }

            var coreRes = ZipOperator.CreateZip();

            await ZipOperator.AddToZip(coreRes, pathToFile, originalFileName);

            var normalizedContentId = PackageExtractor.NormalizeNameForFs(contentId);

            // Each .sgn file is renamed by replacing the normalized id with the entry name. With
            // id "abc" and container "doc.pdf.zip", "abc.sgn" becomes "doc.pdf.sgn", so each
            // signature is named after the content entry.
            foreach (var file in Directory.GetFiles(pathToDir, "*.sgn"))
                await ZipOperator.AddToZip(coreRes, file, Path.GetFileName(file)
                    .Replace(normalizedContentId, originalFileName) ?? "");

            return (resultContainerFileName, ZipOperator.CloseZipWithReturn(coreRes));
        }

        public (string, Stream) GetVisualizationResult(long idTransaction, string idInContainer,
            string originalFileName)
        {
            // Takes the first file "vis_{id}.<ext>". The result name keeps the original stem
            // with the visualization's extension: "report.xml" plus "vis_7.html" gives
            // "report.html".
            var files = FindVisualizationFiles(idInContainer);

            if (files.Any() == false)
                throw new WebModuleSystemException(
                    $"Не удалось найти визуализацию для файла из транзакции [{idTransaction}] и [{idInContainer}]!");

            // Directory.GetFiles guarantees no order, so when several extensions match, any one of
            // them may be picked.
            var pathToVisualizationFile = files[0];
            return (Path.GetFileNameWithoutExtension(originalFileName) + Path.GetExtension(pathToVisualizationFile),
                new FileStream(pathToVisualizationFile, FileMode.Open, FileAccess.Read));
        }

        public async Task<Stream> GetContent(string messageId, string contentId)
        {
            var extractedPathToMessage = await CheckToAvailable(messageId);
            var pathToDir = Path.Combine(extractedPathToMessage, PackageExtractor.NormalizeNameForFs(contentId));

            var pathToFile = pathToDir;

            // Same layout rule as in GetArchiveWithSign: a folder named after the content holds
            // the file under the same name.
            if (Directory.Exists(pathToDir))
            {
                pathToFile = Path.Combine(pathToDir, PackageExtractor.NormalizeNameForFs(contentId));
            }

            if (File.Exists(pathToFile) == false)
            {
                throw new ContentNotFoundException(messageId, contentId);
            }

            return new FileStream(pathToFile, FileMode.Open, FileAccess.Read);
        }

        public Stream GetVisualizationResult(string tempId)
        {
            var files = FindVisualizationFiles(tempId);

            if (files.Any() == false)
                throw new WebModuleSystemException("Не удалось построить визуализацию для контента с id [" + tempId +
                                                   "]!");

            // Opens the matched visualization file as is. Unlike the overload above, no result
            // name is returned.
            return GetContentWithName(files[0]);
        }

        /// <summary>
        /// The session's files named "vis_{id}" with any extension; ids are matched ignoring case.
        /// </summary>
        private string[] FindVisualizationFiles(string id)
            => Directory.GetFiles(TempFldOperator.CurrentSessionTempFolder, "vis_" + id + "*")
                .Where(f => string.Equals(Path.GetFileNameWithoutExtension(f), "vis_" + id, StringComparison.OrdinalIgnoreCase)).ToArray();

        /// <summary>
        /// Reads the file that ContentPreFetcherBase.Cert writes for the same id. A missing file
        /// throws WebModuleSystemException through GetContentWithName.
        /// </summary>
        public Stream GetCerInfo(string certId)
            => GetContentWithName(Path.Combine(TempFldOperator.CurrentSessionTempFolder, "cer_" + certId + ".der"));


        protected Stream GetContentWithName(string pathToFile)
        {
            if (File.Exists(pathToFile) == false)
            {
                throw new WebModuleSystemException("Не удалось найти контент по пути [" + pathToFile + "]");
            }

            return new FileStream(pathToFile, FileMode.Open, FileAccess.Read);
        }

        /// <summary>
        /// Returns the message's folder path. When CheckFolderExistOrCreateEmpty reports false, the
        /// package is first extracted into that path.
        /// </summary>
        protected async Task<string> CheckToAvailable(string messageId)
        {
            var resPath = PackageExtractor.GetPathToActualFolder(messageId);

            if (PackageExtractor.CheckFolderExistOrCreateEmpty(resPath))
                return resPath;

            Logger.LogCritical(
                $"Не удалось получить информацию о пачке с id сообщения [{messageId}]. Выгрузим ее заново по пути [{resPath}]");

            // IPackageFileExtractor is resolved from a new scope that is disposed after
            // extraction, so its scoped dependencies do not outlive this call.
            using (var newScope = _serviceProvider.CreateScope())
            {
                await newScope.ServiceProvider.GetRequiredService<IPackageFileExtractor>()
                    .ExtractPackage(messageId, resPath);
            }

            return resPath;
        }
    }
}
