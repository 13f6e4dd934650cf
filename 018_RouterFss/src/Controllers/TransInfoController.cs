namespace Router.Fss.Controllers;

using Controller.Shared;
using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;
using Services.Shared.Interfaces;

/// <inheritdoc />
[TxRoute(Constants.ApiFssRoute)]
public class TransInfoController : TransInfoControllerBase<FssDocFlow>
{
    /// <inheritdoc />
    public TransInfoController(
        IHandleErrorProcessor handleErrorProcessor,
        ITransactionCollector<FssDocFlow> transactionCollector)
        : base(handleErrorProcessor, transactionCollector)
    {
    }
}
