/*
 * Builds a redirect link that opens an electronic power of attorney in the external online editor.
 * PrepareEditorUrl loads the record by id and throws PoANotFoundException when it is missing. If
 * the record has no IdOs, its XML is packed into a container, imported as an image and then as a
 * draft, and the resulting document and package-chain ids are stored. Otherwise the link targets
 * the content already held under IdOs. Both paths first call GetSessionToken, which turns the
 * stored login and password of the record's BoxName into a session token, and pass that login on
 * to link generation.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.MainDb.Repo.Common;
using Db.Interfaces.PoADb.Repo;
using Common.Interfaces.Support;
using Config.Interfaces;
using ExternalService.Interface.OsIntegration;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Operations;

namespace PoA.Services.Impl.Operations
{
    public class PoAEditorPrepared : IPoAEditorPrepared
    {
        private readonly ILogger<PoAEditorPrepared> _logger;
        private readonly IOsImportProvider _osImportProvider;
        private readonly IOsAuthService _osAuthService;
        private readonly IWebAppConfig _webAppConfig;
        private readonly IOsContainerProvider _osContainerProvider;
        private readonly IElectronPoARepo _electronPoARepo;
        private readonly IBoxesRepo _boxesRepo;

        public PoAEditorPrepared(ILogger<PoAEditorPrepared> logger,
            IOsImportProvider osImportProvider,
            IOsAuthService osAuthService,
            IWebAppConfig webAppConfig,
            IOsContainerProvider osContainerProvider,
            IElectronPoARepo electronPoARepo,
            IBoxesRepo boxesRepo)
        {
            _logger = logger;
            _osImportProvider = osImportProvider;
            _osAuthService = osAuthService;
            _webAppConfig = webAppConfig;
            _osContainerProvider = osContainerProvider;
            _electronPoARepo = electronPoARepo;
            _boxesRepo = boxesRepo;
        }

        public async Task<string> PrepareEditorUrl(Guid poAId)
        {
            var dbInfo = await _electronPoARepo.SelectFirsOrDefault(poAId);
            if (dbInfo is null)
            {
                throw new PoANotFoundException(poAId.ToString());
            }

            // A missing IdOs decides the branch: without it the content is imported from scratch,
            // with it only a link is built.
            if (!dbInfo.IdOs.HasValue)
            {
                return await ImportToOnlineAndCreateLink(dbInfo);
            }
            else
            {
                return await GenerateLinkToExistContent(dbInfo);
            }
        }

        private async Task<string> GenerateLinkToExistContent(ElectronPoA dbInfo)
        {
            _logger.LogInformation("Повторно данные не грузим в ОС ибо они там уже есть!");
            await _electronPoARepo.UpdateAsync(dbInfo);

            // Authentication happens only after the record has been saved, so an auth failure
            // leaves that save in place.
            var (session, login) = await GetSessionToken(dbInfo.BoxName);

            // The target is the configured redirect prefix followed directly by IdOs, with no
            // separator added; prefix "P" and IdOs 42 give "P42".
            return await _osImportProvider.GenerateRedirectLink(session, $"{_webAppConfig.OsIntegrationSettings.BaseRedirectUrlStart}{dbInfo.IdOs}", login);
        }

        private async Task<string> ImportToOnlineAndCreateLink(ElectronPoA dbInfo)
        {
            // The stream wraps the stored XML bytes and is disposed only when the method returns,
            // so it stays open through GenerateContainer.
            await using var fileXmlContent = new MemoryStream(dbInfo.FileXml);

            var authInfo = await GetSessionToken(dbInfo.BoxName);
            _logger.LogTrace("Сессионный токен получен");

            _logger.LogDebug($"Подготавливаем контейнер");
            // The order of calls matters: the container built here is the input to ImportImage,
            // whose returned id is the input to ImportFileToDraft.
            var generatedContainerInfo = await _osContainerProvider.GenerateContainer(fileXmlContent, dbInfo.FileName);

            _logger.LogDebug($"Импортируем образ");
            var importedIdOs = await _osImportProvider.ImportImage(authInfo.session, generatedContainerInfo);

            _logger.LogDebug($"Импортируем образ как черновик");
            var resOfImport = await _osImportProvider.ImportFileToDraft(authInfo.session, importedIdOs, keepOriginalFileName: false);

            _logger.LogDebug($"Добавляем полученный данные для дальнейшего получения статусов");
            // Stores the draft's DocumentId and PackageChainId on the record so that later status
            // checks can find the document.
            await _electronPoARepo.AppendDateAboutOnline(dbInfo.Id, resOfImport.DocumentId, resOfImport.PackageChainId);

            // Unlike the existing-content path, the target comes from the import result's
            // RedirectUrl and not from the configured prefix.
            return await _osImportProvider.GenerateRedirectLink(authInfo.session, resOfImport.RedirectUrl, authInfo.login);
        }

        /// <summary>
        /// Returns the session token together with the login, because link generation needs both.
        /// </summary>
        private async Task<(string session, string login)> GetSessionToken(string boxesId)
        {
            _logger.LogDebug("Получаем сессионный токен для пользователя [" + boxesId + "]");
            var (login, password) = await _boxesRepo.LoadLoginAndPassword(boxesId);

            _logger.LogDebug($"Логин-{login} пароль-{password.ObfuscatePassword()}");

            return (await _osAuthService.AuthByLoginAndPassword(login, password), login);
        }
    }
}
