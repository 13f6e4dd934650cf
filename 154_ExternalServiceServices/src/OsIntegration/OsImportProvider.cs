/*
 * Carries out the integration steps: building a one-time login link and importing files and
 * drafts. GenerateRedirectLink first makes sure the redirect service can be reached, through the
 * shared client factory, and only then asks for a one-time token. The import methods delegate to
 * IOsImport; ImportImage also takes ownership of the content it is given.
 */
using System;
using System.Threading.Tasks;
using ExternalService.Interface;
using ExternalService.Interface.OsIntegration;
using ExternalService.Interface.OsIntegration.Models;
using Microsoft.Extensions.Logging;
using Config.Interfaces;

namespace ExternalService.Services.OsIntegration
{
  /// <summary>
  /// Основной класс для работы с ОС.
  /// </summary>
  public class OsImportProvider : IOsImportProvider
  {
    private readonly ILogger<OsImportProvider> _logger;
    private readonly IOsAuthService _osAuthService;
    private readonly IWebAppConfig _webAppConfig;
    private readonly IOsImport _osImport;
    private readonly IHttpClientFactory _httpClientFactory;

    public OsImportProvider(ILogger<OsImportProvider> logger, IOsAuthService osAuthService, IWebAppConfig webAppConfig,
      IOsImport osImport, IHttpClientFactory httpClientFactory)
    {
      _logger = logger;
      _osAuthService = osAuthService;
      _webAppConfig = webAppConfig;
      _osImport = osImport;
      _httpClientFactory = httpClientFactory;
    }

    public async Task<string> GenerateRedirectLink(string sessionToken, string redirectLink, string login)
    {
      _logger.LogTrace($"Проверим доступ к адресу фронта [{_webAppConfig.OsIntegrationSettings.RedirectServiceUrl}]");
      // The returned client is not used; the call serves as a reachability check that throws if no
      // client can reach the service, so no token is created for an unreachable address.
      _httpClientFactory.ResolveClientToAddress(
        new Uri(_webAppConfig.OsIntegrationSettings.RedirectServiceUrl), null);

      var authOnceToken = await _osAuthService.GenerateAuthOnceToken(sessionToken, login);
      var resultLink =
        $"{_webAppConfig.OsIntegrationSettings.RedirectServiceUrl}/referentLogin?code={authOnceToken}&redirectUrl={redirectLink}";
      _logger.LogInformation($"Ссылка для перехода {resultLink}");

      return resultLink;
    }

    public async Task<IImportToDraftContentInfo> ImportFileToDraft(string sessionToken, Guid idOfImportImages, bool keepOriginalFileName)
    {
      var res = await _osImport.ImportDraft(sessionToken, idOfImportImages, keepOriginalFileName);
      // Only the first import result is returned; an empty result makes the indexing throw.
      return res[0];
    }


    public async Task<Guid> ImportImage(string sessionToken,  INewImagesInfo contentDesc)
    {
      // contentDesc and its stream are disposed when the method ends, even if the import throws,
      // so callers must not reuse the stream.
      await using var stream = contentDesc;
      return await _osImport.ImportFilePackage(sessionToken, contentDesc.ContentStream, contentDesc.FileName);
    }
  }
}
