/*
 * Gets a session token for a sender box and then builds links into the online sprinter, either
 * after uploading a file or straight to a create page. Both public paths first log in by loading
 * the box's login and password from the boxes repository and exchanging them for a session token
 * through the auth service. Any failure while logging in is rethrown as FssAuthException, and any
 * later failure as FssOsImportException. The only state is the injected services and a fixed map
 * from document type to redirect topic, so the methods can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Common.Interfaces.Support;
using Db.Interfaces.MainDb.Repo.Common;
using ExternalService.Interface.OsIntegration;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using Services.Shared.Interfaces;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;
using FssDocumentType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;
using EfsDocumentType = ZalneTro.Departments.PFR.DocFlow.ReportEfs.DocumentType;

namespace Services.Shared
{
    /// <summary>
    /// Сервис для интеграции с онлайн спринтером
    /// </summary>
    public class OnlineSprinterService : IOnlineSprinterService
    {
        private readonly ILogger<OnlineSprinterService> _logger;
        private readonly IOsImportProvider _osImportProvider;
        private readonly IBoxesRepo _boxesRepo;
        private readonly IOsAuthService _osAuthService;
        private readonly IOsContainerProvider _osContainerProvider;

        /// <summary>
        /// Maps a document type to the redirect topic passed to GenerateRedirectLink; the values
        /// are kept percent-encoded and passed on unchanged. Only three types are mapped: two from
        /// the FSS subscription enum and one from the PFR EFS enum, each cast to the shared
        /// DocumentType.
        /// </summary>
        private readonly IDictionary<DocumentType, string> _redirect = new Dictionary<DocumentType, string>
        {
            [(DocumentType)FssDocumentType.ResponseToRequestDeskAudit] = "%2Fcreate%3Fknd%3DFSS_OTVET_ZAPRDOC_KP",
            [(DocumentType)FssDocumentType.ResponseToRequestOnSiteInspection] = "%2Fcreate%3Fknd%3DFSS_OTVET_ZAPRDOC_VP",
            [(DocumentType)EfsDocumentType.ReportEfs] = "%2Fcreate%3Fknd%3DEFS_1"
        };

        public OnlineSprinterService(
            ILogger<OnlineSprinterService> logger,
            IOsImportProvider osImportProvider,
            IBoxesRepo boxesRepo,
            IOsAuthService osAuthService,
            IOsContainerProvider osContainerProvider)
        {
            _logger = logger;
            _osImportProvider = osImportProvider;
            _boxesRepo = boxesRepo;
            _osAuthService = osAuthService;
            _osContainerProvider = osContainerProvider;
        }

        /// <summary>
        /// Logs in for boxName, then builds a container from the stream and file name, imports it
        /// as an image, and imports that image as a draft. The draft's redirect URL and the login
        /// then produce the final link, returned with the draft's package chain id.
        /// </summary>
        public async Task<OnlineSprinterLink> ImportFileToOsAndCreateLink(Stream content, string fileName, string boxName)
        {
            // Авторизация
            (string sessionToken, string login) authInfo;

            // Kept separate from the import block so that login failures surface as
            // FssAuthException rather than as an import error.
            try
            {
                authInfo = await GetSessionToken(boxName);

                _logger.LogTrace($"Сессионный токен получен для [{authInfo.login}]");
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                // Only the message of the caught exception is logged; the caller gets a new
                // exception with a fixed text and no inner exception.
                throw new FssAuthException("Ошибка авторизации");
            }

            try
            {
                _logger.LogDebug("Подготавливаем контейнер");

                // The container must be generated before the import, because ImportImage takes its
                // result and returns the file id used by the draft import.
                var newImageInfo = await _osContainerProvider.GenerateContainer(content, fileName);

                _logger.LogDebug("Импортируем образ");

                var fileId = await _osImportProvider.ImportImage(authInfo.sessionToken, newImageInfo);

                _logger.LogDebug("Импортируем образ как черновик");

                var resOfImport = await _osImportProvider.ImportFileToDraft(authInfo.sessionToken, fileId, true);

                // The redirect target comes from the draft import rather than from the _redirect
                // map.
                var redirectUrl = await _osImportProvider.GenerateRedirectLink(authInfo.sessionToken,
                    resOfImport.RedirectUrl,authInfo.login);

                return new OnlineSprinterLink
                {
                    PackageChainId = resOfImport.PackageChainId,
                    Url = redirectUrl
                };
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                throw new FssOsImportException("Ошибка импорта в онлайн спринтер");
            }
        }

        /// <summary>
        /// Сгенерировать ссылку
        /// </summary>
        /// <param name="boxName">Контейнер отправителя</param>
        /// <param name="documentType">Тип подражлемого документа</param>
        /// <returns>Сгенерированая ссылка</returns>
        /// <exception cref="FssAuthException">Ошибка авторизации в системе</exception>
        /// <exception cref="FssOsImportException">Ошибка импорта в онлайн спринтер</exception>
        public async Task<string> GenerateLinkForCreateDocumentType(string boxName, DocumentType documentType)
        {
            // The dictionary lookup runs before the inner call and outside its try blocks, so a
            // type missing from _redirect throws KeyNotFoundException rather than FssAuthException
            // or FssOsImportException.
            return await GenerateLinkForCreateDocumentType(boxName, _redirect[documentType]);
        }

        /// <summary>
        /// Сгенерировать ссылку
        /// </summary>
        /// <param name="boxName">Контейнер отправителя</param>
        /// <param name="redirectTopic">Куда перенаправить после авторизации в ОС</param>
        /// <returns>Сгенерированая ссылка</returns>
        /// <exception cref="FssAuthException">Ошибка авторизации в системе</exception>
        /// <exception cref="FssOsImportException">Ошибка импорта в онлайн спринтер</exception>
        public async Task<string> GenerateLinkForCreateDocumentType(string boxName, string redirectTopic)
        {
            // Авторизация
            (string sessionToken, string login) authInfo;

            try
            {
                authInfo = await GetSessionToken(boxName);

                _logger.LogTrace($"Сессионный токен получен для [{authInfo.login}]");
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                throw new FssAuthException("Ошибка авторизации");
            }

            try
            {
                // Only one remote call follows the login here, so an FssOsImportException from
                // this overload means GenerateRedirectLink failed even though nothing was
                // imported.
                var redirectUrl = await _osImportProvider.GenerateRedirectLink(authInfo.sessionToken,
                    redirectTopic,authInfo.login);

                return redirectUrl;
            }
            catch (Exception e)
            {
                _logger.LogError(e.Message);
                throw new FssOsImportException("Ошибка импорта в онлайн спринтер");
            }
        }

        /// <summary>
        /// Получить сессионный авторизационный токен пользователя
        /// </summary>
        /// <param name="boxesId">Id бокса пользователя</param>
        private async Task<(string sessionToken, string login)> GetSessionToken(string boxesId)
        {
            _logger.LogDebug($"Получаем сессионный токен для пользователя [{boxesId}]");

            // The value named boxesId is the boxName passed by the public methods and is used as
            // the repository key.
            var authInfo = await _boxesRepo.LoadLoginAndPassword(boxesId);

            _logger.LogDebug($"Логин-{authInfo.Login} пароль-{PasswordObfuscation.ObfuscatePassword(authInfo.Password)}");

            // Returns the token together with the login, because GenerateRedirectLink needs both
            // and the login is also written to the trace log.
            var sessionToken = await _osAuthService.AuthByLoginAndPassword(authInfo.Login, authInfo.Password);

            return (sessionToken, authInfo.Login);
        }
    }
}
