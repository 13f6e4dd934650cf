/*
 * Extends typed routing so a redirect carrying SprinterDataRedirect opens a new WebView2Window
 * instead of replying at once. The view model for that window comes from
 * CreateViewModelForLocalRedirect and takes the start address, Id and BoxName from the redirect.
 * When the window closes, WindowHandler turns its result into the reply for the site. Other
 * results go to the base handler.
 */
using System;
using System.Threading.Tasks;
using Common.ViewMain;
using Config.Interfaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;
using Router.Shared.Support;

namespace Common.View.ViewModels.Generics
{
    public abstract class WindowCommonViewModel<TDocFlow> : RouteCommonViewModel<TDocFlow>
        where TDocFlow : Db.Interfaces.Entities.MainDb.DocFlows.DocFlowBase
    {
        private readonly IHandlerResultFactory _resultFactory;

        protected WindowCommonViewModel(IWebAppConfig webAppConfig, ILogger<WindowCommonViewModel<TDocFlow>> logger,
            IRouter router, IServiceProvider serviceProvider, IHandlerResultFactory resultFactory) : base(webAppConfig,
            logger, router, serviceProvider)
        {
            _resultFactory = resultFactory;
        }

        /// <summary>
        /// Throws by default. Any subclass whose routes produce a SprinterDataRedirect must
        /// override it, or HandlerResult fails on such a redirect.
        /// </summary>
        protected virtual CommonViewModel CreateViewModelForLocalRedirect()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Обработка результата внутри окна
        /// </summary>
        /// <param name="window"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected async Task WindowHandler(WebView2Window window, IRouteMessage message)
        {
            // Waits until the window finishes. A non-null result is converted by the factory for
            // the original message. A null result becomes a router redirect to the close action of
            // api/window.
            IHandlerResult result = await window.Call();
            IHandlerResult resultForSite;

            if (result != null)
                resultForSite = _resultFactory.GetResult(message, result);
            else
                resultForSite = await Router.RedirectToActionAsync(message, "api/window", "close");

            SendClient(resultForSite);
        }


        /// <summary>
        ///     Обработка перенаправления
        /// </summary>
        /// <param name="message">Сообщение на обработку</param>
        /// <param name="result">Результат обработки</param>
        /// <returns></returns>
        protected override async Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
            // Only a redirect whose RedirectData is a SprinterDataRedirect opens a window. A
            // redirect with other data, and any non-redirect result, goes unchanged to the base
            // handler, which sends it to the client.
            if (result is IHandlerRedirectResult redirect)
            {
                SprinterDataRedirect sprinterDataRedirect = redirect.RedirectData as SprinterDataRedirect;
                if (sprinterDataRedirect != null)
                {
                    CommonViewModel newViewModel = CreateViewModelForLocalRedirect();
                    newViewModel.StartAddress = redirect.Result as string;
                    newViewModel.Id = sprinterDataRedirect.Id;
                    newViewModel.BoxName = sprinterDataRedirect.BoxName;
                    WebView2Window window = new WebView2Window(ServiceProvider.GetService<ILogger<WebView2Window>>())
                    {
                        DataContext = newViewModel
                    };
                    // Not awaited, so HandlerResult returns as soon as the window work is queued.
                    // The site gets its reply later, from WindowHandler, after the window closes.
                    window.Dispatcher.InvokeAsync(async () => { await WindowHandler(window, message); });
                }
                else
                {
                    await base.HandlerResult(message, result);
                }
            }
            else
            {
                await base.HandlerResult(message, result);
            }
        }
    }
}
