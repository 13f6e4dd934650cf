using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Router.Interfaces.ErrorProcessing;
using Router.Cyrovel;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Cyrovel.Controllers
{
    [TxRoute("api/cyrovel")]
    public class StatusController : StatusControllerBase<CyrovelDocFlow>
    {
        /// <summary>
        /// Status reads go through the injected database operation typed to CyrovelDocFlow.
        /// </summary>
        public StatusController(
            IDbOperation<CyrovelDocFlow> dbOperation,
            IHandleErrorProcessor handleErrorProcessor) : base(dbOperation, handleErrorProcessor)
        {
        }
    }
}
