/*
 * Router result that only adds the terminate interface, with no extra data or behavior.
 */
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.Results;

namespace Router.Shared.Results
{
    public class RouterTerminateResult : RouterResult, IHandlerTerminateResult
    {
        public RouterTerminateResult(int statusCode, string requestId, object result) : base(statusCode, requestId, result)
        {
        }
    }
}
