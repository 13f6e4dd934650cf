/*
 * General router exception, optionally wrapping an inner exception; both constructors pass
 * straight to the base type.
 */
using Common.Interfaces.Exceptions;
using System;

namespace Router.Base.Exceptions
{
    public class RouterException : WebModuleSystemException
    {
        public RouterException(string message) : base(message) { }

        public RouterException(string message, Exception innerException) : base(message, innerException) { }
    }
}
