/*
 * Base handler result that stores the given status code and payload exactly as passed, with no
 * validation.
 */
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.Results;

namespace Router.Shared.Models
{
    public partial class HandlerResultBase : IHandlerResult
    {
        public HandlerResultBase(int statusCode, object result)
        {
            StatusCode = statusCode;
            Result = result;
        }
    }
}
