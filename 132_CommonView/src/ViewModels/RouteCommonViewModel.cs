/*
 * Adds routing to the base view model. Each routed message goes to the router, and the overridable
 * HandlerResult decides what reaches the page, sending the result to the client by default. The
 * constructor fixes the default WebView settings for routed pages.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Common.View.Impl;
using Config.Interfaces;
using Microsoft.Extensions.Logging;
using Microsoft.Web.WebView2.Core;
using Router.Interfaces;
using Router.Interfaces.Results;

namespace Common.View.ViewModels
{
    public abstract class RouteCommonViewModel : CommonViewModel
    {
        private readonly IWebAppConfig _webAppConfig;
        protected readonly IRouter Router;
        protected readonly IServiceProvider ServiceProvider;

        protected RouteCommonViewModel(IWebAppConfig webAppConfig, ILogger<RouteCommonViewModel> logger,
            IRouter router, IServiceProvider serviceProvider) : base(webAppConfig, logger, serviceProvider)
        {
            _webAppConfig = webAppConfig;
            Router = router;
            ServiceProvider = serviceProvider;
            // Runs after _webAppConfig is assigned, because InitSettings reads it. A subclass with
            // its own get-only CommonSettings override replaces this value.
            CommonSettings = InitSettings();
        }

        public override ICommonSettings CommonSettings { get; }

        /// <summary>
        ///     Обработка обычного перенаправления
        /// </summary>
        /// <param name="host">Сайт</param>
        /// <param name="message">Сообщение на обработку</param>
        /// <returns></returns>
        protected override async Task DispatchRouteMessage(string host, IRouteMessage message)
        {
            // The host argument is not used. Every router result passes through HandlerResult, so
            // subclasses only need to override that method.
            IHandlerResult result = await Router.DispatchAsync(message);
            await HandlerResult(message, result);
        }

        /// <summary>
        ///     Отправка результата клиенту
        /// </summary>
        /// <param name="message"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected virtual Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
            SendClient(result);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Serves the web folder under the start-up folder as the virtual host web.referent. For
        /// example, a start-up folder of D:\Ref maps to D:\Ref\web. Dev tools are on and resizing
        /// is off.
        /// </summary>
        private CommonSettings InitSettings() =>
            new CommonSettings
            {
                NeedDevTools = true,
                VirtualHostNameToFolderMappingParams = ("web.referent", Path.Combine(_webAppConfig.FoldersSettings.StartUpFolder, "web"), CoreWebView2HostResourceAccessKind.Allow),
                SetVirtualHostNameToFolderMapping = true,
                NeedLoadingAnimation = true,
                CanResize = false
            };
    }
}
