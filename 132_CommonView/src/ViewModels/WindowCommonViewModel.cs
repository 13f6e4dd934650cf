/*
 * Lets a routed redirect carrying SprinterDataRedirect open a separate WebView2Window. That
 * window's view model takes the start address, Id and BoxName from the redirect. When the window
 * closes, WindowHandler tells the site to close via the router. Every other result goes to the
 * base handler unchanged.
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

namespace Common.View.ViewModels
{
    public abstract class WindowCommonViewModel : RouteCommonViewModel
    {
        protected WindowCommonViewModel(IWebAppConfig webAppConfig, ILogger<WindowCommonViewModel> logger,
            IRouter router, IServiceProvider serviceProvider) : base(webAppConfig, logger, router, serviceProvider)
        {
        }

        /// <summary>
        /// Returns null by default. The redirect branch of HandlerResult uses whatever it returns
        /// as the new window's DataContext.
        /// </summary>
        protected virtual CommonViewModel CreateViewModelForLocalRedirect()
        {
            return null;
        }

        /// <summary>
        ///     Ожидание закрытия окна и отправка сайту команды закрытия
        /// </summary>
        /// <param name="window"></param>
        /// <param name="message"></param>
        /// <returns></returns>
        protected virtual async Task WindowHandler(WebView2Window window, IRouteMessage message)
        {
            // The window's own result is discarded here. Once the window finishes, the site is
            // always sent the close action of api/window.
            await window.Call();
            IHandlerResult closeResult = await Router.RedirectToActionAsync(message, "api/window", "close");
            SendClient(closeResult);
        }

        /// <summary>
        ///     Обработка перенаправления
        /// </summary>
        /// <param name="message">Сообщение на обработку</param>
        /// <param name="result">Результат обработки</param>
        /// <returns></returns>
        protected override async Task HandlerResult(IRouteMessage message, IHandlerResult result)
        {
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
                    // Queued on the window's dispatcher without awaiting. The early return keeps
                    // the base handler from also replying, so the site hears back only when
                    // WindowHandler runs after the window closes.
                    window.Dispatcher.InvokeAsync(async () => { await WindowHandler(window, message); });
                    return;
                }
            }

            await base.HandlerResult(message, result);
        }
    }
}
