/*
 * Terminate-marker handler result with status 200 and a null payload.
 */
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace Router.Shared
{
    public class HandlerTerminateResultBase : HandlerResultBase, IHandlerTerminateResult
    {
        public HandlerTerminateResultBase() : base(200, null)
        {
        }
    }
}
