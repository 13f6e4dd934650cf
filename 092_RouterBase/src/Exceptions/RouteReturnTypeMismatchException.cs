/*
 * Raised during route building when a handler's return type fails the allowed-type check.
 */
using Common.Interfaces.Exceptions;

namespace Router.Base.Exceptions
{
    public class RouteReturnTypeMismatchException : WebModuleSystemException
    {
        public RouteReturnTypeMismatchException(string message) : base(message)
        {
        }
    }
}
