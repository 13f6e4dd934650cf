using Db.Interfaces.Entities.MainDb.DocFlows.Fss;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.ReadingConfirmationContainerSender;
using Router.Interfaces.ErrorProcessing;
using Router.Shared.Attributes;

namespace Router.Fss.Controllers;

using Controller.Shared;

/// <inheritdoc />
[TxRoute(Constants.ApiFssRoute)]
public class SendReadConfirmationController : SendReadConfirmationControllerBase<FssDocFlow>
{
    /// <inheritdoc />
    public SendReadConfirmationController(
        IReadingConfirmationContainerSender readingConfirmationContainerSenderFactory,
        IHandleErrorProcessor handleErrorProcessor)
        : base(readingConfirmationContainerSenderFactory, handleErrorProcessor)
    {
    }
}
