/*
 * Exposes window routes under api/window: three open variants return a redirect to the given url
 * carrying a SprinterDataRedirect, and close returns a fixed ok payload. Every action runs inside
 * the error processor's ProcessError with an operation label, so failures are handled there rather
 * than in the controller.
 */
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Router.Shared.Models;

namespace Router.RouteHandler
{
    [TxRoute("api/window")]
    public class WindowController : RouteHandlerBase
    {
        private readonly IHandleErrorProcessor _errorHandler;

        public WindowController(IHandleErrorProcessor errorHandler) : base()
        {
            _errorHandler = errorHandler;
        }

        [TxRoute("open")]
        public IHandlerResult Open(string url)
        {
            // The redirect data is built with no id or box name.
            return _errorHandler.ProcessError("открытии окна", () => RedirectResult(url, new SprinterDataRedirect()));
        }

        [TxRoute("openId")]
        public IHandlerResult Open(string url, string id, string boxName)
        {
            return _errorHandler.ProcessError("открытии окна", () => RedirectResult(url, new SprinterDataRedirect(id, boxName)));
        }

        [TxRoute("openLinkFss")]
        public IHandlerResult Open(string url, string boxName)
        {
            // The id is passed as null, so only the box name travels with the redirect.
            return _errorHandler.ProcessError("открытии окна", () => RedirectResult(url, new SprinterDataRedirect(null, boxName)));
        }

        [TxRoute("close")]
        public IHandlerResult CloseWindow(string url)
        {
            return _errorHandler.ProcessError("закрытии окна", () => OkResult(new { message = "ok closeWindow" }));
        }
    }
}
