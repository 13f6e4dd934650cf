/*
 * Wraps a failure raised while invoking a route handler, keeping it as the inner exception.
 */
using Common.Interfaces.Exceptions;
using System;

namespace Router.Base.Exceptions
{
    public class RouteHandlerException : WebModuleSystemException
    {
        public RouteHandlerException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
