/*
 * Binds the shared short doc-flow info controller base to SocFundDocFlow under the api/socfund
 * prefix, passing the error processor and short-info collector to the base unchanged.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class ShortDocFlowInfoController : ShortDocFlowInfoControllerBase<SocFundDocFlow>
    {
        public ShortDocFlowInfoController(IHandleErrorProcessor processor,
            IDocFlowShortInfoCollector<SocFundDocFlow> collector)
            : base(processor, collector)
        {
            
        }
    }
}
