/*
 * Converts a handler's result into a router result that carries the message's RequestId, picking
 * the type from the result's runtime interfaces; the redirect case is tested before terminate, so
 * a result implementing both becomes a redirect.
 */
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Results;

namespace Router.Shared
{
    public class HandlerResultFactory : IHandlerResultFactory
    {
        public IHandlerResult GetResult(IRouteMessage message, IHandlerResult result)
        {
            return result switch
            {
                IHandlerRedirectResult rr => new RouterRedirectResult(result.StatusCode, message.RequestId, result.Result, rr.RedirectData),
                IHandlerTerminateResult => new RouterTerminateResult(result.StatusCode, message.RequestId, result.Result),
                _ => new RouterResult(result.StatusCode, message.RequestId, result.Result)
            };
        }
    }
}
