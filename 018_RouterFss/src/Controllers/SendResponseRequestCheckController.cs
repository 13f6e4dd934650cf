using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;

namespace Router.Fss.Controllers;

using Controller.Shared;
using global::Fss.Services.Interfaces;

/// <inheritdoc />
[TxRoute(Constants.ApiFssRoute)]
public class SendResponseRequestCheckController : SendResponseRequestCheckControllerBase<FssDocFlow>
{
    /// <inheritdoc />
    public SendResponseRequestCheckController(
        IHandleErrorProcessor handleErrorProcessor,
        IFssResponseRequestCheckPrepareService preparerService)
        : base(handleErrorProcessor, preparerService)
    {
    }
}
