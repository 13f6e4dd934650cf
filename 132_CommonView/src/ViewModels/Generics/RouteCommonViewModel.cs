/*
 * Adds routing to the typed view model. Each routed message goes to the router, and its result
 * goes through the overridable HandlerResult, which by default sends it to the page. The
 * constructor also fixes the WebView settings used by default for routed pages.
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

namespace Common.View.ViewModels.Generics
{
    public abstract class RouteCommonViewModel<TDocFlow> : CommonViewModel<TDocFlow>
        where TDocFlow : Db.Interfaces.Entities.MainDb.DocFlows.DocFlowBase
    {
        private readonly IWebAppConfig _webAppConfig;
        protected readonly IRouter Router;
        protected readonly IServiceProvider ServiceProvider;

        protected RouteCommonViewModel(IWebAppConfig webAppConfig, ILogger<RouteCommonViewModel<TDocFlow>> logger,
            IRouter router, IServiceProvider serviceProvider) : base(webAppConfig, logger, serviceProvider)
        {
            _webAppConfig = webAppConfig;
            Router = router;
            ServiceProvider = serviceProvider;
            // Runs after the fields are assigned, because InitSettings reads _webAppConfig. A
            // subclass that overrides CommonSettings with its own get-only property shadows this
            // value.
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
            // The host argument is not used here. The result is always passed to HandlerResult, so
            // subclasses change the reply by overriding that method alone.
            IHandlerResult result = await Router.DispatchAsync(message);
            await HandlerResult(message, result);
        }

        /// <summary>
        ///     Сначала попробовать такую реализацию. если не подойдёт, то переопределять метод
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        protected virtual Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
            SendClient(result);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Maps the virtual host web.referent to the web folder under the start-up folder, with
        /// resource access allowed. For example, a start-up folder of C:\App serves files from
        /// C:\App\web. Dev tools and the loading animation are on, and resizing is off.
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
