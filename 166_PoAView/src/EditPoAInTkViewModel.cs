using System;
using System.Threading;
using System.Threading.Tasks;
using Common.View;
using Common.View.Impl;
using Common.View.ViewModels;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using PoA.Interface.Operations;
using Router.Interfaces;
using Router.Interfaces.Results;

namespace PoA.View
{
    /// <summary>
    /// Модель редактирования доверенности из ТК.
    /// </summary>
    public class EditPoAInTkViewModel : CommonViewModel
    {
        private readonly ILogger<EditPoAInTkViewModel> _logger;

        private readonly IPoADocLoadFromImportLoader _docLoadFromImportLoader;

        public override bool ThrowExceptionOnInitFail { get; } = true;

        public EditPoAInTkViewModel(IWebAppConfig webAppConfig, ILoggerFactory factory, IPoADocLoadFromImportLoader docLoadFromImportLoader, IServiceProvider serviceProvider)
            : base(webAppConfig, factory.CreateLogger<CommonViewModel>(), serviceProvider)
        {
            _docLoadFromImportLoader = docLoadFromImportLoader;
            _logger = factory.CreateLogger<EditPoAInTkViewModel>();
            // CommonSettings is get-only, so it can be assigned only here in the constructor.
            CommonSettings = IniSettings();
            SetLoadingText("Подготовка ...");
        }

        public override ICommonSettings CommonSettings { get; }
        public override string WindowCaption => "Создание доверенности";
        public override string StartAddress { get; set; }

        /// <summary>
        /// Выполняем дополнительные действия после инициализации
        /// </summary>
        protected override Task AfterInitialize()
        {
            // Attached here rather than in the constructor because CoreWebView2 is available only
            // once initialization has finished.
            WebView.CoreWebView2.NavigationStarting += NavigationStarting;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Отлавливаем поссылкам.
        /// </summary>
        private void NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
        {
            // This is a prefix match, so any path or query after the scheme and host still
            // triggers the close.
            if (e.Uri.StartsWith("referent://receiveDocument"))
            {
                _logger.LogInformation($"Передано сообщение с просьбой закрыться. [{e.Uri}]");
                CloseWindow();
            }
        }

        /// <summary>
        /// Вызывается перед закрытием окна.
        /// </summary>
        public override void BeforeClosingAsync()
        {
            // PrepareTask starts running on this call, so RedirectResult holds a task that is
            // already in progress, not one that runs later.
            RedirectResult = PrepareTask(_docLoadFromImportLoader, _logger);
        }

        private static async Task<IHandlerResult> PrepareTask(IPoADocLoadFromImportLoader docLoadFromImportLoader, ILogger<EditPoAInTkViewModel> _logger)
        {
            _logger.LogInformation("Обновим все что можем!");
            // CancellationToken.None means closing the window cannot cancel the refresh.
            await docLoadFromImportLoader.UpdateDocFromOsForAll(CancellationToken.None);
            _logger.LogInformation("Обновление завершено!");
            // The task finishes with a null result, so the redirect carries no handler result.
            return null;
        }

        /// <summary>
        /// Route messages for this window are accepted and dropped.
        /// </summary>
        protected override Task DispatchRouteMessage(string host, IRouteMessage message)
        {
            return Task.CompletedTask;
        }

        private ICommonSettings IniSettings()
        {
            return new CommonSettings
            {
                NeedDevTools = false,
                NeedLoadingAnimation = true,
                SetVirtualHostNameToFolderMapping = false,
                EnableEndTask = true,
            };
        }
    }
}
