/*
 * Binds the shared content pre-loading controller base to SocFundDocFlow under the api/socfund
 * prefix; it adds no members and passes the pre-fetcher and error processor straight to the base
 * constructor.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.SocFund;
using Microsoft.AspNetCore.Mvc;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Router.Shared.Support.WebView;
using Services.Shared.Interfaces.Generics;

namespace Router.SocFund.Controllers
{
    [TxRoute(Constants.ApiSocFundRoute)]
    public class ContentPreLoaderController : ContentPreLoaderControllerBase<SocFundDocFlow>
    {
        public ContentPreLoaderController(IContentPreFetcher<SocFundDocFlow> fetcher, IHandleErrorProcessor errorProcessor)
            : base(fetcher, errorProcessor)
        {
        }
    }
}
