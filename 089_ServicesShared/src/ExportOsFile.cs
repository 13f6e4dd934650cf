/*
 * Logs in to the online service with the box's stored login and password, downloads the package by
 * its GUID, unpacks its files, copies the main one to the target folder and deletes the unpacked
 * files. The steps must run in this order, since the download needs the session token and the
 * unpacking needs the package.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Db.Interfaces.MainDb.Repo.Common;
using ExternalService.Interface.BaseTypes.Enums;
using ExternalService.Interface.OsIntegration;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using TempFldOperator.Interfaces;

namespace Services.Shared
{
    /// <summary>
    /// Выгружает пакет документа из онлайн спринтера и сохраняет его основной файл
    /// </summary>
    public class ExportOsFile : IExportOsFile
    {
        private readonly ILogger<ExportOsFile> _logger;
        private readonly IBoxesRepo _boxesRepo;
        private readonly IOsAuthService _osAuthService;
        private readonly IOsExport _osExport;
        private readonly IOsContainerProvider _osContainerProvider;
        private readonly ITempFldOperator _tempFldOperator;

        public ExportOsFile(ILogger<ExportOsFile> logger, IBoxesRepo boxesRepo, IOsAuthService osAuthService,
            IOsExport osExport, IOsContainerProvider osContainerProvider, ITempFldOperator tempFldOperator)
        {
            _logger = logger;
            _boxesRepo = boxesRepo;
            _osAuthService = osAuthService;
            _osExport = osExport;
            _osContainerProvider = osContainerProvider;
            _tempFldOperator = tempFldOperator;
        }

        /// <summary>
        /// id is the package chain of the draft; without a result folder the file goes to the session temp folder.
        /// </summary>
        public async Task<string> SaveInFileAsync(string boxName, string id, string resultFolder = null)
        {
            var authInfo = await _boxesRepo.LoadLoginAndPassword(boxName);
            // Each call opens a new session; the token is not kept between calls.
            var sessionToken = await _osAuthService.AuthByLoginAndPassword(authInfo.Login, authInfo.Password);

            // Guid.Parse throws FormatException on an id that is not a GUID, before any download
            // starts; the package is disposed when the method ends.
            await using var package = await _osExport.DownloadPackage(sessionToken, Guid.Parse(id));
            var files = await _osContainerProvider.ExportFileFromContainer(package);
            _logger.LogInformation($"Из пакета [{id}] выгружено файлов: [{files.Count}]");

            // Only the file marked MainImage is kept, and a package without one raises
            // OsAnotherFileException.
            var mainFile = files.FirstOrDefault(q => q.TypeOfOsImport == OsImportType.MainImage)
                           ?? throw new OsAnotherFileException($"В пакете [{id}] нет основного документа");

            // The file keeps its name from the package, e.g. a main file a.xml with no
            // resultFolder lands in the session temp folder as a.xml.
            var resultPath = Path.Combine(resultFolder ?? _tempFldOperator.CurrentSessionTempFolder, mainFile.FileName);
            // Overwrite is on, so an earlier export with the same name is replaced.
            File.Copy(mainFile.PathToFile, resultPath, true);

            // The main file's unpacked copy is deleted too, which is why it is copied out first.
            foreach (var file in files)
            {
                File.Delete(file.PathToFile);
            }

            return resultPath;
        }
    }
}
