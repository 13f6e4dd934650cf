/*
 * Handler result that marks a redirect, always with status 200; the one-argument constructor does
 * not assign RedirectData.
 */
using Router.Interfaces.Results;
using Router.Shared.Models;

namespace Router.Shared
{
    public partial class HandlerRedirectResult : HandlerResultBase, IHandlerRedirectResult
    {
        public HandlerRedirectResult(object result, object redirectData) : base(200, result)
        {
            RedirectData = redirectData;
        }

        public HandlerRedirectResult(object result) : base(200, result)
        {
        }
    }
}
