/*
 * Raised when a handler parameter's type has no string converter available.
 */
using Common.Interfaces.Exceptions;

namespace Router.Base.Exceptions
{
    public class RouteHandlerInvalidParameterType : WebModuleSystemException
    {
        public RouteHandlerInvalidParameterType(string message) : base(message)
        {
        }
    }
}
