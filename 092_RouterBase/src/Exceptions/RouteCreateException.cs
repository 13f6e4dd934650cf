/*
 * Exception raised when the router cannot instantiate a route's controller type through dependency
 * injection.
 */
using Common.Interfaces.Exceptions;
using System;

namespace Router.Base.Exceptions
{
    public class RouteCreateException : WebModuleSystemException
    {
        public RouteCreateException(string message) : base(message) { }

        public RouteCreateException(string message, Exception innerException) : base(message, innerException) { }
    }
}
