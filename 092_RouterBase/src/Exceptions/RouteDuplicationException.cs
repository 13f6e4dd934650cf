/*
 * Exception raised when two handlers resolve to the same route path.
 */
using Common.Interfaces.Exceptions;

namespace Router.Base.Exceptions
{
    public class RouteDuplicationException : WebModuleSystemException
    {
        public RouteDuplicationException(string message) : base(message)
        {
        }
    }
}
