using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Common.View.Impl;
using Common.ViewMain;
using Config.Interfaces;
using Fss.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Router.Shared.Support;
using Services.Shared.Interfaces;
using ZalneTro.Abstractions.Abstract;
using NavigationStartingEventArgs = Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs;

namespace Common.View.ViewModels.Impl
{
    public class DocDraftViewModel : WindowCommonViewModel, IDepartmentViewModel
    {
        private readonly ILogger<DocDraftViewModel> _logger;
        private readonly IExportOsFile _exportOsFile;
        private readonly IOnlineSprinterService _sprinterService;
        private readonly IHandlerResultFactory _resultFactory;

        /// <summary>
        /// Department-to-filter table used to build the drafts query. Only the Pfr department has
        /// an entry, and every other department gets no filter.
        /// </summary>
        private readonly IDictionary<DepartmentType, string> _filters = new Dictionary<DepartmentType, string> {{(DepartmentType) ZalneTro.Departments.DepartmentType.Pfr, "SfrDrafts"}};

        public DocDraftViewModel(IWebAppConfig webAppConfig, ILogger<DocDraftViewModel> logger, IRouter router,
            IServiceProvider serviceProvider, IHandlerResultFactory resultFactory,
            IExportOsFile exportOsFile, IOnlineSprinterService sprinterService) : base(webAppConfig, logger, router, serviceProvider)
        {
            CommonSettings = IniSettings();
            _logger = logger;
            _exportOsFile = exportOsFile;
            _sprinterService = sprinterService;
            _resultFactory = resultFactory;
            SetLoadingText("Загрузка");
        }

        /// <summary>
        /// Because this get-only override replaces the base property, reads of CommonSettings
        /// return the settings built by IniSettings. The routing defaults assigned in the base
        /// constructor are not used.
        /// </summary>
        public override ICommonSettings CommonSettings { get; }

        public override string WindowCaption => "Загрузка документа";
        public override string StartAddress { get; set; }

        /// <inheritdoc />
        public override bool ThrowExceptionOnInitFail => true;

        /// <inheritdoc />
        public DepartmentType DepartmentType { get; set; }

        /// <inheritdoc />
        protected override Task DispatchRouteMessage(string host, IRouteMessage? message)
        {
            // Messages routed from the page get no handling. The only result this window produces
            // comes from the receiveDocument navigation.
            return Task.CompletedTask;
        }

        private string GetFilterByDepartment()
        {
            // Example: when DepartmentType equals the cast Pfr value, the query is
            // ?filter=SfrDrafts, giving documents/alldrafts?filter=SfrDrafts. Any other department
            // gives an empty string and the plain documents/alldrafts path.
            if (_filters.TryGetValue(DepartmentType, out var filter))
            {
                return $"?filter={filter}";
            }

            return string.Empty;
        }

        protected override async Task AfterInitialize()
        {
            // The handler is attached before StartAddress is set, so it is already in place for
            // any navigation that follows.
            WebView.CoreWebView2.NavigationStarting += NavigationStarting;
            StartAddress = await _sprinterService.GenerateLinkForCreateDocumentType(BoxName, $"documents/alldrafts{GetFilterByDepartment()}");
        }

        private void NavigationStarting(object sender, NavigationStartingEventArgs e)
        {
            if (e.Uri.StartsWith("referent://receiveDocument"))
            {
                _logger.LogInformation($"Передано сообщение с просьбой закрыться. [{e.Uri}]");

                // The save task is started but not awaited, and stored before CloseWindow. Whoever
                // reads RedirectResult after the window closes awaits the export outcome.
                RedirectResult = PrepareTask(e.Uri);
                CloseWindow();
                return;
            }
        }

        /// <summary>
        ///     Обработка результата внутри окна
        /// </summary>
        /// <param name="window"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override async Task WindowHandler(WebView2Window window, IRouteMessage? message)
        {
            // Same flow as the base WindowHandler, except that a non-null window result is
            // converted through the injected result factory. A null result still leads to the
            // close action of api/window.
            IHandlerResult result = await window.Call();
            IHandlerResult resultForSite;

            if (result != null)
                resultForSite = _resultFactory.GetResult(message, result);
            else
                resultForSite = await Router.RedirectToActionAsync(message, "api/window", "close");

            SendClient(resultForSite);
        }

        /// <summary>
        ///     Подготавливаем задачу на закрытие
        /// </summary>
        /// <param name="url"></param>
        private async Task<IHandlerResult> PrepareTask(string url)
        {
            string id = System.Web.HttpUtility.ParseQueryString(url).Get("referent://receiveDocument?id");


            // If no Id came from the redirect, the returned id is taken as Id. For example, an
            // empty Id and id 42 make Id 42.
            if (string.IsNullOrEmpty(Id))
                Id = id;


            // Rejects a different document. If Id is 7 and the page returns 42, the result is a
            // 500 with a custom error and nothing is exported. A null or empty id skips this
            // check, and the export uses the existing Id.
            if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(Id) && Id != id)
                return new HandlerResultBase(500, new ErrorDesc
                {
                    ErrorText = "Пожалуйста, проверьте и отправьте сведения ещё раз",
                    Header = "Из редактора был отправлен не тот документ",
                    CustomError = true
                });

            try
            {
                _logger.LogInformation("Сохраняем файл!");
                // A null folder argument is passed to the export, and its returned value is not
                // used here. The success body only reports that the file was saved.
                await _exportOsFile.SaveInFileAsync(BoxName, Id, null);
                _logger.LogInformation("Файл сохранен!");
                return new HandlerResultBase(200, new {Message = "Сохранили файл на выходной контроль!", Success = true});
            }
            catch (OsAnotherFileException)
            {
                // OsAnotherFileException from the export gets the same wrong-document message as
                // the id mismatch above. Any other exception is logged and reported as a failed
                // save.
                return new HandlerResultBase(500, new ErrorDesc
                {
                    ErrorText = "Пожалуйста, проверьте и отправьте сведения ещё раз",
                    Header = "Из редактора был отправлен не тот документ",
                    CustomError = true
                });
            }
            catch (Exception ex)
            {
                _logger.LogInformation($"Файл не сохранен, произошла ошибка: {ex.Message}");
                return new HandlerResultBase(500, new ErrorDesc
                {
                    ErrorText = "Попробуйте проверить и отправить еще раз.\nЕсли ошибка повторяется, пожалуйста, обратитесь в техподдержку",
                    Header = "Не удалось сохранить проверенные сведения",
                    CustomError = true
                });
            }
        }

        /// <summary>
        /// Dev tools and the virtual-host folder mapping are off, and EnableEndTask is set.
        /// </summary>
        private ICommonSettings IniSettings()
        {
            return new CommonSettings
            {
                NeedDevTools = false,
                NeedLoadingAnimation = true,
                SetVirtualHostNameToFolderMapping = false,
                EnableEndTask = true
            };
        }
    }
}
