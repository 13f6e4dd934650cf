/*
 * Binds the shared status controller base to SocFundDocFlow under the api/socfund prefix, handing
 * the database operation and error processor to the base constructor.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class StatusController : StatusControllerBase<SocFundDocFlow>
    {
        public StatusController(IDbOperation<SocFundDocFlow> dbOperation, IHandleErrorProcessor handleErrorProcessor) 
            : base(dbOperation, handleErrorProcessor)
        {
        }
    }
}
