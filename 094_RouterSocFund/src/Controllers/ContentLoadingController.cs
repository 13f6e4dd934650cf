/*
 * Binds the shared content-loading controller base to SocFundDocFlow under the api/socfund prefix,
 * adding no members and only handing the temp-folder operator and content preparer to the base
 * constructor.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.AspNetCore.Mvc;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces.Generics;
using TempFldOperator.Interfaces;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class ContentLoadingController : ContentLoadingControllerBase<SocFundDocFlow>
    {
        public ContentLoadingController(ITempFldOperator tempFldOperator, IContentPreparer<SocFundDocFlow> contentPreparer)
            : base(tempFldOperator, contentPreparer)
        {
        }
    }
}
