/*
 * Router result that also carries redirect data, so it still matches the factory's redirect case.
 */
using Router.Interfaces.Results;

namespace Router.Shared.Results
{
    public partial class RouterRedirectResult : RouterResult, IHandlerRedirectResult
    {
        public RouterRedirectResult(int statusCode, string requestId, object result, object redirectData) : base(statusCode, requestId, result)
        {
            RedirectData = redirectData;
        }
    }
}
