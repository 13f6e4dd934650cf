/*
 * Specializes the shared short-info controller for RpnDocFlow under the "api/rpn" prefix; the
 * class adds no members, and the injected error processor and short-info collector go to the base
 * unchanged.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Router.Interfaces.ErrorProcessing;
using Services.Shared.Interfaces;
using Router.Shared.Attributes;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to provide short info of doc flow
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class ShortDocFlowInfoController : ShortDocFlowInfoControllerBase<RpnDocFlow>
    {
        public ShortDocFlowInfoController(IHandleErrorProcessor processor, IDocFlowShortInfoCollector<RpnDocFlow> collector) : 
            base(processor, collector)
        {
        }
    }
}
