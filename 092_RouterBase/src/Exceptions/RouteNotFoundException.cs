/*
 * Raised for an unmatched route; it carries the request message and uses its route string as the
 * exception message.
 */
using Common.Interfaces.Exceptions;
using Router.Interfaces;

namespace Router.Base.Exceptions
{
    public class RouteNotFoundException : WebModuleSystemException
    {
        public IRouteMessage RouteMessage { get; private set; }

        public RouteNotFoundException(IRouteMessage message) : base(message.Route)
        {
            RouteMessage = message;
        }
    }
}
