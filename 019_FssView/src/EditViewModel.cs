/*
 * Hosts the editor web page in a window and turns the editor's attempt to navigate to a
 * receiveDocument address into a save of the edited document. After the base initialisation
 * finishes, AfterInitialize subscribes to WebView2 navigation. NavigationStarting then runs
 * PrepareTask, stores the resulting task in RedirectResult and closes the window. PrepareTask
 * checks the document id in the address against Id and calls the export service to save the file.
 * It turns every outcome into a status-coded handler result. Route messages from the page are
 * ignored.
 */
using System;
using System.Threading.Tasks;
using Fss.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Services.Shared.Interfaces;
using Common.View;
using Common.View.Impl;
using Common.View.ViewModels;
using System.Web;
using Router.Shared.Models;
using Router.Interfaces;
using Config.Interfaces;
using Router.Interfaces.Results;

namespace Fss.View
{
    class EditViewModel : CommonViewModel
    {
        private readonly ILogger<EditViewModel> _logger;
        private readonly IExportOsFile _exportOsFile;


        public EditViewModel(
            IWebAppConfig webAppConfig,
            ILogger<CommonViewModel> logger,
            IServiceProvider serviceProvider, ILoggerFactory factory, IExportOsFile exportOsFile) : base(webAppConfig, logger, serviceProvider)
        {
            // Settings are built once here and exposed through the get-only CommonSettings
            // override.
            CommonSettings = IniSettings();
            // The logger injected as a parameter goes to the base class, so this class makes its
            // own typed logger from the factory.
            _logger = factory.CreateLogger<EditViewModel>();
            _exportOsFile = exportOsFile;
        }

        public override ICommonSettings CommonSettings { get; }

        public override string WindowCaption => "Подготовка ответа на запрос";
        public override string StartAddress { get; set; }

        public override bool ThrowExceptionOnInitFail => true;

        /// <inheritdoc />
        protected override Task DispatchRouteMessage(string host, IRouteMessage  message)
        {
            
                // Route messages from the editor page are deliberately dropped; the only channel
                // back from the editor is the navigation intercepted below.
                return Task.CompletedTask;
            
        }

        protected override Task AfterInitialize()
        {
            // WebView.CoreWebView2 must already exist here, which is why the subscription waits
            // until after base initialisation.
            WebView.CoreWebView2.NavigationStarting += NavigationStarting;
            return Task.CompletedTask;
        }

        private void NavigationStarting(object? sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // The check is a plain prefix test, so any address starting with this scheme and path
            // triggers the save, whatever query it carries.
            if (e.Uri.StartsWith("referent://receiveDocument"))
            {
                _logger.LogInformation($"Передано сообщение с просьбой закрыться. [{e.Uri}]");
                
                // The task is assigned without being awaited, so the save outcome travels through
                // RedirectResult as a task rather than blocking the event handler.
                RedirectResult = PrepareTask(BoxName, Id, e.Uri, _exportOsFile, _logger);
                CloseWindow();
            }
        }

        private static async Task<IHandlerResult> PrepareTask(string boxName, string id, string url, IExportOsFile exportOsFile,
            ILogger<EditViewModel> logger)
        {
            var uri = HttpUtility.ParseQueryString(url).Get("referent://receiveDocument?id");

            // With no Id on the view model, the id from the address is used instead.
            if (string.IsNullOrEmpty(id))
            {
                id = uri;
            }

            
            // A mismatch is reported only when both ids are present. With Id "42" and address id
            // "43" an error result is returned, but with no id in the address the save proceeds
            // with Id.
            if (!string.IsNullOrEmpty(uri) && !string.IsNullOrEmpty(id) 
                                           && id != uri)         
            {
                return new HandlerResultBase(500,   new ErrorDesc
                {
                    ErrorText =
                        "Пожалуйста, проверьте и отправьте сведения ещё раз",
                    Header = "Из редактора был отправлен не тот документ",
                    CustomError = true
                });                
            }
            

            try
            {
               logger.LogInformation("Сохраняем файл!");
               
               // The third argument is passed as null; the service decides which file to save from
               // the box name and id.
               await exportOsFile.SaveInFileAsync(boxName, id, null);
               
               logger.LogInformation("Файл сохранен!");
               
               return new HandlerResultBase(200, new{Value = "Сохранили файл на выходной контроль!", CheckValue=true});

            }
            catch (OsAnotherFileException ex)
            {
                // This exception type is reported to the user with the same "wrong document" text
                // as an id mismatch.
                return new HandlerResultBase(500,   new ErrorDesc
                {
                    ErrorText =
                        "Пожалуйста, проверьте и отправьте сведения ещё раз",
                    Header = "Из редактора был отправлен не тот документ",
                    CustomError = true
                });                  
            }

            catch (Exception ex)
            {
                // Any other failure is logged at information level and returned as a generic save
                // error, so PrepareTask never throws to its caller.
                logger.LogInformation($"Файл не сохранен, произошла ошибка: {ex.Message}");
                
                return new HandlerResultBase(500,   new ErrorDesc
                {
                    ErrorText =
                        "Попробуйте проверить и отправить еще раз.\nЕсли ошибка повторяется, пожалуйста, обратитесь в техподдержку",
                    Header = "Не удалось сохранить проверенные сведения",
                    CustomError = true
                });  
            }


        }




        private ICommonSettings IniSettings()
        {
            return new CommonSettings()
            {
                NeedDevTools = false,
                NeedLoadingAnimation = true,
                SetVirtualHostNameToFolderMapping = false,
                EnableEndTask = true,
            };
        }

    }
}
