/*
 * Serves an FSS route that produces a redirect link for answering a requirement on a given
 * docflow. The class is internal and derives directly from RouteHandlerBase, keeping its own error
 * processor and link creator. Each action is wrapped in ProcessErrorAsync with the SendAnswer
 * operation descriptor.
 */
using System.Threading.Tasks;
using Controller.Shared.Infrastructure;
using Router.Interfaces.ErrorProcessing;
using Router.Interfaces.Results;
using Router.Shared;
using Router.Shared.Attributes;
using Fss.Services.Interfaces;

namespace Router.Fss.Controllers
{
    [TxRoute("api/fss")]
    internal class RequirementsAnswerCreatorController : RouteHandlerBase
    {
        private readonly IHandleErrorProcessor _handleErrorProcessor;
        private readonly IFssRequirementAnswerLinkCreator _fssRequirementAnswerLinkCreator;

        public RequirementsAnswerCreatorController(IHandleErrorProcessor handleErrorProcessor,
                                                   IFssRequirementAnswerLinkCreator fssRequirementAnswerLinkCreator)
        {
            _handleErrorProcessor = handleErrorProcessor;
            _fssRequirementAnswerLinkCreator = fssRequirementAnswerLinkCreator;

        }
        
        /// <summary>
        /// The docflow id arrives as a plain parameter, not in a RouteMessage body. The link
        /// creator's result is returned as the OK payload.
        /// </summary>
        [TxRoute("createFssRequirementAnswer")]
        public Task<IHandlerResult> CreateFssRequirementAnswer(long docFlowId)
        {
            return _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendAnswer, async () =>
            {
                var result = await _fssRequirementAnswerLinkCreator.GenerateLinkForRedirect(docFlowId);

                return OkResult(result);
            });
        }

        [TxRoute("importFssRequirementAnswer")]
        public Task<IHandlerResult> ImportFssRequirementAnswer(long docFlowId)
        {
            return _handleErrorProcessor.ProcessErrorAsync(OperationDesc.SendAnswer, () =>
            {
                return Task.FromResult(OkResult(Task.FromResult(true)));
            });
        }
    }
}
