/*
 * Serves the shared transaction-info endpoints for CyrovelDocFlow under the api/cyrovel prefix;
 * the generic base class supplies the actions and uses the injected collector and error processor.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Cyrovel.Controllers
{
    [TxRoute("api/cyrovel")]
    public class TransInfoController : TransInfoControllerBase<CyrovelDocFlow>
    {
        /// <summary>
        /// Both dependencies go straight to the base constructor, and this class adds no logic.
        /// </summary>
        public TransInfoController(
            IHandleErrorProcessor handleErrorProcessor,
            ITransactionCollector<CyrovelDocFlow> transactionCollector)
            : base(handleErrorProcessor, transactionCollector)
        {
        }
    }
}
