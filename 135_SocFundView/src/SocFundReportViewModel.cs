using System.Threading.Tasks;
using Common.View;
using Common.View.Impl;
using Common.View.ViewModels.Generics;
using Config.Interfaces;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Services.Shared.Interfaces;
using System;
using System.Web;
using ZalneTro.Abstractions.Abstract;

namespace SocFund.View
{
    public class SocFundReportViewModel : WindowCommonViewModel<SocFundDocFlow>, IDocumentViewModel
    {
        private readonly ILogger<SocFundReportViewModel> _logger;
        private readonly IExportOsFile _exportOsFile;
        private readonly IOnlineSprinterService _sprinterService;
        public SocFundReportViewModel(IWebAppConfig webAppConfig,
            ILogger<SocFundReportViewModel> logger,
            IRouter router,
            IServiceProvider serviceProvider,
            IHandlerResultFactory resultFactory,
            IExportOsFile exportOsFile,
            IOnlineSprinterService sprinterService) :
            base(webAppConfig, logger, router, serviceProvider, resultFactory)
        {
            // CommonSettings is get-only, so it must be filled here, before the base class can
            // read it.
            CommonSettings = IniSettings();
            _logger = logger;
            _exportOsFile = exportOsFile;
            _sprinterService = sprinterService;
            SetLoadingText("Загрузка");
        }

        public override ICommonSettings CommonSettings { get; }
        public override string WindowCaption => "Создание документа";
        public override string StartAddress { get; set; }
        public override bool ThrowExceptionOnInitFail => true;
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Route messages are deliberately dropped; this window talks to the editor only through
        /// navigation interception.
        /// </summary>
        protected override Task DispatchRouteMessage(string host, IRouteMessage message)
        {
            return Task.CompletedTask;
        }

        protected override async Task AfterInitialize()
        {
            // The handler is attached before the start address is produced, so it is already in
            // place when navigation to that address begins.
            WebView.CoreWebView2.NavigationStarting += NavigationStarting;
            StartAddress = await _sprinterService.GenerateLinkForCreateDocumentType(BoxName, DocumentType);
        }

        private void NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            if (e.Uri.StartsWith("referent://receiveDocument"))
            {
                _logger.LogInformation("Передано сообщение с просьбой закрыться. [" + e.Uri + "]");
                // The task is stored, not awaited, so the window closes while the save may still
                // be running. The consumer of RedirectResult receives the outcome once the task
                // completes.
                RedirectResult = PrepareTask(e.Uri);
                CloseWindow();
            }
        }

        private async Task<IHandlerResult> PrepareTask(string url)
        {
            var uri = HttpUtility.ParseQueryString(url).Get("referent://receiveDocument?id");
            // If no Id was known yet, the id from the editor is adopted, so the check below
            // passes.
            if (string.IsNullOrEmpty(Id))
            {
                Id = uri;
            }

            // A different non-empty id rejects the document: Id "A" with URL id "B" gives a 500. A
            // missing URL id falls through and saves the existing Id.
            if (!string.IsNullOrEmpty(uri) && !string.IsNullOrEmpty(Id) && Id != uri)
            {
                return new HandlerResultBase(500, new ErrorDesc
                {
                    ErrorText = "Пожалуйста, проверьте и отправьте сведения ещё раз",
                    Header = "Из редактора был отправлен не тот документ",
                    CustomError = true
                });
            }

            try
            {
                _logger.LogInformation("Сохраняем файл!");
                await _exportOsFile.SaveInFileAsync(BoxName, Id);
                _logger.LogInformation("Файл сохранен!");
                return new HandlerResultBase(200, new
                {
                    Body = "Сохранили файл на выходной контроль!", IsSuccessfull = true
                });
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
            catch (Exception e)
            {
                _logger.LogInformation("Файл не сохранен, произошла ошибка: " + e.Message);
                return new HandlerResultBase(500, new ErrorDesc()
                {
                    ErrorText = "Попробуйте проверить и отправить еще раз.\nЕсли ошибка повторяется, пожалуйста, обратитесь в техподдержку",
                    Header = "Не удалось сохранить проверенные сведения",
                    CustomError = true
                });
            }
        }

        /// <summary>
        /// Settings ask for the loading animation and end-task support, with dev tools and
        /// virtual-host folder mapping turned off.
        /// </summary>
        private ICommonSettings IniSettings() => new CommonSettings()
        {
            NeedDevTools = false,
            NeedLoadingAnimation = true,
            SetVirtualHostNameToFolderMapping = false,
            EnableEndTask = true
        };
    }
}
