using System;
using System.IO;
using System.Threading.Tasks;
using Common.View.Impl;
using Common.ViewMain;
using Config.Interfaces;
using Fss.Exceptions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Router.Shared.Support;
using Services.Shared.Interfaces;
using NavigationStartingEventArgs = Microsoft.Web.WebView2.Core.CoreWebView2NavigationStartingEventArgs;

namespace Common.View.ViewModels.Impl
{
    public class EditDocViewModel : WindowCommonViewModel, IFileEditorViewModel
    {
        /// <summary>
        /// The logger is typed to DocDraftViewModel, so log entries from this class appear under
        /// that category.
        /// </summary>
        private readonly ILogger<DocDraftViewModel> _logger;
        private readonly IExportOsFile _exportOsFile;
        private readonly IOnlineSprinterService _sprinterService;
        private readonly IHandlerResultFactory _resultFactory;
        public EditDocViewModel(IWebAppConfig webAppConfig, ILogger<DocDraftViewModel> logger, IRouter router,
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
        /// This get-only override shadows the settings assigned by the base constructor. Reads
        /// return the IniSettings values instead.
        /// </summary>
        public override ICommonSettings CommonSettings { get; }

        public override string WindowCaption => "Редактирование документа";
        public override string StartAddress { get; set; }

        /// <inheritdoc />
        public override bool ThrowExceptionOnInitFail => true;

        /// <inheritdoc />
        public string FilePath { get; set; }

        /// <inheritdoc />
        protected override Task DispatchRouteMessage(string host, IRouteMessage? message)
        {
            // Messages routed from the page do nothing. The window's result comes only from the
            // receiveDocument navigation.
            return Task.CompletedTask;
        }

        protected override async Task AfterInitialize()
        {
            // The navigation handler is attached before the upload and before StartAddress is set.
            WebView.CoreWebView2.NavigationStarting += NavigationStarting;
            // FilePath must name an existing readable file before initialization, or File.Open
            // throws. The stream stays open until the upload finishes and is disposed when the
            // method ends.
            await using var stream = File.Open(FilePath, FileMode.Open, FileAccess.Read);
            StartAddress = (await _sprinterService.ImportFileToOsAndCreateLink(stream, Path.GetFileName(FilePath), BoxName)).Url;
        }

        private void NavigationStarting(object sender, NavigationStartingEventArgs e)
        {
            if (e.Uri.StartsWith("referent://receiveDocument"))
            {
                _logger.LogInformation($"Передано сообщение с просьбой закрыться. [{e.Uri}]");

                // The export task is stored unawaited before CloseWindow, so it is already
                // available when the window closes.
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


            if (string.IsNullOrEmpty(Id))
                Id = id;


            // A returned id that differs from a non-empty Id ends with a 500 and no export. An
            // empty Id was already replaced by the returned id above.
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
                // Unlike the drafts window, this export gets ResultFileFolder as its target. The
                // returned path goes back to the caller inside SuccessDesc.
                var filePath = await _exportOsFile.SaveInFileAsync(BoxName, Id, ResultFileFolder);
                _logger.LogInformation("Файл сохранен!");
                return new HandlerResultBase(200, new SuccessDesc {Message = "Сохранили файл на выходной контроль!", Success = true, FilePath = filePath});
            }
            catch (OsAnotherFileException)
            {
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
        /// Turns off dev tools and the virtual-host mapping, and enables EnableEndTask.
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
