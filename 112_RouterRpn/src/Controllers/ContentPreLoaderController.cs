/*
 * Specializes the shared preliminary content loader for RpnDocFlow under the "api/rpn" prefix; the
 * class adds no members, and the injected fetcher and error processor go to the base unchanged.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Router.Interfaces.ErrorProcessing;
using Services.Shared.Interfaces.Generics;
using Router.Shared.Attributes;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to preliminary content load
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class ContentPreLoaderController : ContentPreLoaderControllerBase<RpnDocFlow>
    {
        public ContentPreLoaderController(IContentPreFetcher<RpnDocFlow> fetcher, IHandleErrorProcessor errorProcessor) : base(fetcher, errorProcessor)
        {
        }
    }

}
