using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Cyrovel;
using Microsoft.AspNetCore.Mvc;
using Router.Cyrovel;
using Services.Shared.Interfaces.Generics;
using TempFldOperator.Interfaces;

namespace Router.Cyrovel.Controllers
{
    /// <summary>
    /// Uses the plain MVC Route attribute, unlike the other controllers here, which use TxRoute.
    /// </summary>
    [Route("api/cyrovel")]
    public class ContentLoadingController : ContentLoadingControllerBase<CyrovelDocFlow>
    {
        /// <summary>
        /// Only forwards dependencies; all content loading behaviour comes from the base class for
        /// CyrovelDocFlow.
        /// </summary>
        public ContentLoadingController(
            ITempFldOperator tempFldOperator,
            IContentPreparer<CyrovelDocFlow> contentPreparer) : base(tempFldOperator, contentPreparer)
        {
        }
    }
}
