using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using Cyrovel.Services.Models;
using Services.Shared.Interfaces;

namespace Router.Cyrovel.Controllers
{
    /// <summary>
    /// Registered as a singleton in AddCyrovelRouter, so these injected dependencies are held for
    /// the application's lifetime.
    /// </summary>
    [TxRoute("api/cyrovel")]
    public class ListController : ListControllerBase<CyrovelDocFlow, CyrovelDocFlowItem>
    {
        /// <summary>
        /// Types the generic list base to Cyrovel flows and their CyrovelDocFlowItem rows.
        /// </summary>
        public ListController(
            IHandleErrorProcessor errorProcessor,
            IGroupCollector<CyrovelDocFlow> groupCollector,
            IDocFlowListCollector<CyrovelDocFlow, CyrovelDocFlowItem> docFlowCollector)
            : base(errorProcessor, groupCollector, docFlowCollector)
        {
        }
    }
}
