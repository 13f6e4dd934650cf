/*
 * Binds the shared content-loading controller base to RpnDocFlow under the "api/rpn" route prefix,
 * using the plain Route attribute where the sibling RPN controllers use TxRoute.
 */
using Controller.Shared;
using Microsoft.AspNetCore.Mvc;
using Services.Shared.Interfaces.Generics;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using TempFldOperator.Interfaces;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller for data sheet load
    /// </summary>
    [Route(Constants.ApiRpnRoute)]
    public class ContentLoadingController : ContentLoadingControllerBase<RpnDocFlow>
    {
        
        /// <summary>
        /// Forwards both injected services unchanged to the base; nothing RPN-specific is added
        /// here.
        /// </summary>
        public ContentLoadingController(ITempFldOperator tempFldOperator, IContentPreparer<RpnDocFlow> contentPreparer) :
            base(tempFldOperator, contentPreparer)
        {
        }
    }
}
