using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

namespace Router.Fss.Controllers;

using Controller.Shared;

/// <inheritdoc />
[TxRoute(Constants.ApiFssRoute)]
public class StatusController : StatusControllerBase<FssDocFlow>
{
    /// <inheritdoc />
    public StatusController(
        IDbOperation<FssDocFlow> dbOperation,
        IHandleErrorProcessor handleErrorProcessor)
        : base(dbOperation, handleErrorProcessor)
    {
    }
}
