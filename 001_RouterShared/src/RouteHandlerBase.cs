/*
 * Gives controllers helpers that build handler results instead of action results: success wraps
 * any payload, and each error helper wraps its text in an ErrorDesc with Header unset and
 * CustomError false. The factory later turns these into router results tagged with the request id,
 * using the redirect or terminate interface to choose the type.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces;
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace Router.Shared
{
    public abstract class RouteHandlerBase : ControllerBase, IRouteHandler
    {
        protected IHandlerResult OkResult(object result = null) => new HandlerResultBase(StatusCodes.Status200OK, result);
        
        protected IHandlerResult BadRequestResult(string errorText) => 
            new HandlerResultBase(StatusCodes.Status400BadRequest, new ErrorDesc{ ErrorText = errorText });

        /// <summary>
        /// When no text is passed, the error text is "Not found".
        /// </summary>
        protected IHandlerResult NotFoundResult(string errorText = "Not found") =>
            new HandlerResultBase(StatusCodes.Status404NotFound, new ErrorDesc { ErrorText = errorText });

        protected IHandlerResult InternalServerErrorResult(string errorText) =>
            new HandlerResultBase(StatusCodes.Status500InternalServerError, new ErrorDesc { ErrorText = errorText });
        
        /// <summary>
        /// Redirect results always carry status 200, whatever the payload.
        /// </summary>
        protected IHandlerResult RedirectResult(object result, object redirect) => new HandlerRedirectResult(result, redirect);
        protected IHandlerResult RedirectResult(object result) => new HandlerRedirectResult(result);

        protected IHandlerResult TerminateResult() => new HandlerTerminateResultBase();
    }
}
