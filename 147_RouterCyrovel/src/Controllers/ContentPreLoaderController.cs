using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using Services.Shared.Interfaces.Generics;

namespace Router.Cyrovel.Controllers
{
    /// <summary>
    /// Same prefix as the other Cyrovel controllers, so base-class actions share one URL root.
    /// </summary>
    [TxRoute("api/cyrovel")]
    public class ContentPreLoaderController : ContentPreLoaderControllerBase<CyrovelDocFlow>
    {
        /// <summary>
        /// Only forwards the prefetcher and error processor; endpoints come from the generic base
        /// class.
        /// </summary>
        public ContentPreLoaderController(
            IContentPreFetcher<CyrovelDocFlow> fetcher,
            IHandleErrorProcessor errorProcessor) : base(fetcher, errorProcessor)
        {
        }
    }
}
