/*
 * Specializes the shared status controller for RpnDocFlow under the "api/rpn" prefix, handing the
 * RpnDocFlow database operation and error processor unchanged to the base.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Router.Interfaces.ErrorProcessing;
using Services.Shared.Interfaces;
using Router.Shared.Attributes;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to set doc flow status
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class StatusController : StatusControllerBase<RpnDocFlow>
    {
        public StatusController(IDbOperation<RpnDocFlow> dbOperation, IHandleErrorProcessor handleErrorProcessor) :
            base(dbOperation, handleErrorProcessor)
        {
        }
    }
}
