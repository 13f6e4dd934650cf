using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Cyrovel.Controllers
{
    [TxRoute("api/cyrovel")]
    public class ShortDocFlowInfoController : ShortDocFlowInfoControllerBase<CyrovelDocFlow>
    {
        /// <summary>
        /// Only forwards the collector; short-info endpoints come from the base class for
        /// CyrovelDocFlow.
        /// </summary>
        public ShortDocFlowInfoController(
            IHandleErrorProcessor processor,
            IDocFlowShortInfoCollector<CyrovelDocFlow> collector) : base(processor, collector)
        {
        }
    }
}
