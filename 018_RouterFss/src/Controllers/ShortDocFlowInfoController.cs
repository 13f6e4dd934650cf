using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Fss.Controllers;

using Controller.Shared;

/// <inheritdoc />
[TxRoute(Constants.ApiFssRoute)]
public class ShortDocFlowInfoController : ShortDocFlowInfoControllerBase<FssDocFlow>
{
    /// <inheritdoc />
    public ShortDocFlowInfoController(
        IHandleErrorProcessor processor,
        IDocFlowShortInfoCollector<FssDocFlow> collector)
        : base(processor, collector)
    {
    }
}
