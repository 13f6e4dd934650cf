/*
 * Route attribute whose parameterless form uses an empty template, so the route contributes no
 * path segment.
 */
using Microsoft.AspNetCore.Mvc;

namespace Router.Shared.Attributes
{
    public class TxRouteAttribute : RouteAttribute
    {
        public TxRouteAttribute() : base("")
        {
        }

        public TxRouteAttribute(string template) : base(template)
        {
        }
    }
}
