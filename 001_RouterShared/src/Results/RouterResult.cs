/*
 * Result returned through the router, holding the status code, the request id and the payload
 * exactly as given.
 */
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.Results;

namespace Router.Shared.Results
{
    public partial class RouterResult : IHandlerResult
    {
        public RouterResult(int statusCode, string requestId, object result)
        {
            StatusCode = statusCode;
            RequestId = requestId;
            Result = result;
        }
    }
}
