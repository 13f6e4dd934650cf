/*
 * Exception for failures while building handler arguments, such as a required parameter missing
 * from the query.
 */
using Common.Interfaces.Exceptions;
using System;

namespace Router.Base.Exceptions
{
    public class HandlerActivationException : WebModuleSystemException
    {
        public HandlerActivationException(string message) : base(message) { }
        public HandlerActivationException(string message, Exception innerException) : base(message, innerException) { }
    }
}
