/*
 * Specializes the shared list controller for RpnDocFlow, with RpnDocFlowItem as the list item
 * type, under the "api/rpn" prefix.
 */
using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Rpn;
using Rpn.Services.Models;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Rpn.Controllers
{
    /// <summary>
    /// Controller to show Doc Flow list
    /// </summary>
    [TxRoute(Constants.ApiRpnRoute)]
    public class ListController : ListControllerBase<RpnDocFlow, RpnDocFlowItem>
    {
        /// <summary>
        /// All three services go to the base unchanged; both collectors are typed on the same
        /// RpnDocFlow and RpnDocFlowItem pair as the class.
        /// </summary>
        public ListController(IHandleErrorProcessor errorProcessor, IGroupCollector<RpnDocFlow> groupCollector, IDocFlowListCollector<RpnDocFlow, RpnDocFlowItem> docFlowCollector) : base(errorProcessor, groupCollector, docFlowCollector)
        {
        }
    }
}
