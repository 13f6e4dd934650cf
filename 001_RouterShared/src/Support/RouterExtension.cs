/*
 * Extension methods on IRouter that dispatch an internal call to a controller action. The string
 * overloads build a message with a fixed absolute base URL and a new GUID request id, then pass it
 * to the message overload. That overload swaps in the controller/action path and calls
 * DispatchAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace Router.Shared.Support
{
    public static class RouterExtension
    {
        /// <summary>
        /// Casts the payload to T, so an incompatible payload throws InvalidCastException, and a
        /// null payload throws when T is a value type.
        /// </summary>
        public static async Task<(int, T)> RedirectToActionResultAsync<T>(this IRouter router, string controller, string action, string body = null, Dictionary<string, string> parameters = null)
        {
            var result = await router.RedirectToActionAsync(controller, action, body, parameters);
            return (result.StatusCode, (T) result.Result);
        }
        
        /// <summary>
        /// Passes an empty string as the body, not null.
        /// </summary>
        public static Task<IHandlerResult> RedirectToActionAsync(this IRouter router, string controller, string action, Dictionary<string, string> parameters = null) => 
            router.RedirectToActionAsync(controller, action, string.Empty, parameters);

        public static Task<IHandlerResult> RedirectToActionAsync(this IRouter router, string controller, string action, string body, Dictionary<string, string> parameters = null)
        {
            // For example, controller "files", action "list" and parameters {dir: "a"} give a
            // route ending "/files/list?dir=a".
            var message = new RouterMessage("https://loc.com/" + controller + "/" + action, body, Guid.NewGuid().ToString());
            if (parameters != null) message.Route = RouterUtility.AddQuery(message.Route, parameters);
            return router.RedirectToActionAsync(message, controller, action);
        }

        public static async Task<IHandlerResult> RedirectToActionAsync(this IRouter router, IRouteMessage message, string controller, string action)
        {
            if (message == null) throw new ArgumentNullException(nameof(message));
            // Only controller is checked; a null action yields a path ending "controller/".
            if (string.IsNullOrEmpty(controller)) throw new ArgumentNullException(nameof(controller));

            // Keeps the scheme, host and query of the incoming route and copies its body and
            // request id unchanged.
            var newMessage = new RouterMessage(RouterUtility.ReplacePath(message.Route, controller + "/" + action), message.Body, message.RequestId);

            return await router.DispatchAsync(newMessage);
        }
    }
}
