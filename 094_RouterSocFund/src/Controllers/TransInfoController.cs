/*
 * Binds the shared transaction-info controller base to SocFundDocFlow under the api/socfund
 * prefix; the class declares only a constructor that passes the error processor and transaction
 * collector to the base.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class TransInfoController : TransInfoControllerBase<SocFundDocFlow>
    {
        
        public TransInfoController(IHandleErrorProcessor handleErrorProcessor,
            ITransactionCollector<SocFundDocFlow> transactionCollector)
            : base(handleErrorProcessor, transactionCollector)
        {

        }

    }
}
