/*
 * Specializes the shared transaction-info controller for RpnDocFlow under the "api/rpn" prefix;
 * the error processor and RpnDocFlow transaction collector go to the base unchanged.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Router.Interfaces.ErrorProcessing;
using Services.Shared.Interfaces;
using Router.Shared.Attributes;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to prepare transaction information
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class TransInfoController : TransInfoControllerBase<RpnDocFlow>
    {
        public TransInfoController(IHandleErrorProcessor handleErrorProcessor, ITransactionCollector<RpnDocFlow> transactionCollector) : 
            base(handleErrorProcessor, transactionCollector)
        {
        }
    }
}
